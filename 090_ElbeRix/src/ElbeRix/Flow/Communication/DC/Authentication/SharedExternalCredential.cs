namespace ElbeRix.Flow.Communication.DC.Authentication
{
    /// <summary>
    /// A credential with a domain attached. The Encrypted flag tells whether Password is stored
    /// encrypted.
    /// </summary>
    public class SharedExternalCredential
    {
        public string Domain { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool Encrypted { get; set; }

        //Uses as an indicator if the default Flow domain has been used during the operation
        public bool IsFlowDomain { get; set; }
    }
}
