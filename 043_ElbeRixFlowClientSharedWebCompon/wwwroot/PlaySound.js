// Plays the audio element with the id (AudioComponent's error and toast sounds) from its start.
export function playAudio(id) {
    const audio = document.getElementById(id);
    if (audio) {
        audio.currentTime = 0;
        audio.play();
    }
}
