// The browser's name for its operating system.
export function CheckOSPlatform() {
    return navigator.userAgentData?.platform || navigator.platform;
}
