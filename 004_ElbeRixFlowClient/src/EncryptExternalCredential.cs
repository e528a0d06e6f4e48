namespace ElbeRix.Flow.Client
{
    using Sessions;

    public enum EncryptExternalCredential
    {
        /// <summary>
        /// Encrypt the credential and remove plaintext version.
        /// </summary>
        Enforce,

        /// <summary>
        /// The credential won't be encrypted - maintain it as plaintext.
        /// </summary>
        NotEnforced,

        /// <summary>
        /// No summary is given for this value; its handling is not shown here.
        /// </summary>
        EnforceNotEncrypt,
        No = NotEnforced
    }
}
