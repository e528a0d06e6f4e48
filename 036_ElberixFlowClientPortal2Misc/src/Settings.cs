/*
 * Reads the two server addresses, the input-data and SSO switches, and the input folder and SSO
 * secret from IConfiguration once, at construction.
 */
using System;
using Microsoft.Extensions.Configuration;

namespace Elberix.Flow.Client.Portal2.Misc
{
    public class Settings : ISettings
    {
        public string FlowServerAddress { get; }
        public string Portal2SessionServiceAddress { get; }
        
        public bool EnableInputData { get; }
        public string InputDataFolder { get; }

        public bool EnableSso { get; }
        public string SsoCommonSecret { get; }
        
        public Settings(IConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            FlowServerAddress = configuration["FlowServerAddress"];
            // bool.Parse accepts only true or false, in any letter case, so a missing or other
            // value throws here, whereas missing string keys just become null.
            EnableSso = bool.Parse(configuration["EnableSso"]);
            EnableInputData = bool.Parse(configuration["EnableInputData"]);
            InputDataFolder = configuration["InputDataFolder"];
            SsoCommonSecret = configuration["SsoCommonSecret"];
            Portal2SessionServiceAddress = configuration["Portal2SessionServiceAddress"];
        }
    }
}
