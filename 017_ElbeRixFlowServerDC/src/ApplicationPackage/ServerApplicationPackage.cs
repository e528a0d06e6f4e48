using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Framework.Json.BackwordCompatibility;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Server.DC.ApplicationPackage
{
    /// <summary>
    /// Stored definition of an application package: its roles, custom user properties, linked
    /// portal tabs, connector configurations and lock keys.
    /// </summary>
    public class ServerApplicationPackage : BcObject
    {
        /// <summary>
        /// Version = 1 is the format version kept on the BcObject base for backward-compatible
        /// JSON. The lists and MetaData start non-null, so a newly created package can be filled in
        /// without null checks.
        /// </summary>
        public ServerApplicationPackage()
        {
            Version = 1;
            RoleGroups = new List<SharedRoleTree>();
            Properties = new List<SharedCustomProperty>();
            // MetaData must hold either a fully initialized object or null, never a partly filled
            // one. The constructor starts it as an empty instance.
            MetaData = new SharedApplicationPackageMetaData();
            PortalTabsCodes = new List<Guid>();
            ConnectorConfigurations = new List<SharedApplicationPackageConnector>();
        }

        /// <summary>
        /// Identifikátor
        /// </summary>
        public Guid Identifier { get; set; }

        /// <summary>
        /// Interní jméno balíčku
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Identifikátor složky na serveru, která obsahuje složku balíčku (ApplicationPackage)
        /// </summary>
        public Guid FolderIdentifier { get; set; }

        /// <summary>
        /// Název
        /// </summary>
        public SharedMultilanguageString Title { get; set; }

        /// <summary>
        /// Definice rolí
        /// </summary>
        public List<SharedRoleTree> RoleGroups { get; set; }

        /// <summary>
        /// Vlastnosti uživatelů
        /// </summary>
        public List<SharedCustomProperty> Properties { get; set; }

        /// <summary>
        /// Kódy PortalTabs navázaných na balíček
        /// </summary>
        public List<Guid> PortalTabsCodes { get; set; }

        /// <summary>
        /// Konfigurace připojení
        /// </summary>
        public List<SharedApplicationPackageConnector> ConnectorConfigurations { get; set; }

        /// <summary>
        /// Metadata
        /// Musí být inicializováno nebo null
        /// </summary>
        public SharedApplicationPackageMetaData MetaData { get; set; }

        /// <summary>
        /// Je balíček uzamknutý
        /// </summary>
        public bool Locked { get; set; }

        /// <summary>
        /// Hashovaný klíč, který se používá při uzamykání balíčku
        /// </summary>
        public string HashedKey { get; set; }

        /// <summary>
        /// Šifrovaný klíč uživatele, který je možné použít pro odemknutí balíčku
        /// </summary>
        public string UserEncryptedLockKey { get; set; }

        /// <summary>
        /// Šifrovaný klíč hlavní aplikace, který je možné použít pro odemknutí balíčku
        /// </summary>
        public string MasterEncryptedLockKey { get; set; }

        /// <summary>
        /// Version 1 is the first format, so there is no previous version to map from.
        /// </summary>
        public override ZalsaZoSerializable GetFromPreviousVersion(BcJObject jObject) => throw new NotImplementedException();
    }
}
