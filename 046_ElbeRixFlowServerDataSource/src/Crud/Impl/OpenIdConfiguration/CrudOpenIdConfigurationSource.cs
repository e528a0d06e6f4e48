using System;
using System.Collections.Generic;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DataSource.Util;
using ElbeRix.Flow.Server.DC;
using OpenIdConfigurationSources = ElbeRix.Flow.Server.DataSource.Sources.IOpenIdConfigurationSource;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.OpenIdConfiguration
{
    public class CrudOpenIdConfigurationSource : OpenIdConfigurationSources, ITableDeclarant
    {
        public CrudOpenIdConfigurationSource(ICrudStore store)
        {
            Store = store;
        }

        public ICrudStore Store { get; }

        /// <summary>
        /// Yields exactly one declaration, built by the Declare extension for the record type, so
        /// the store sets up only this table.
        /// </summary>
        public IEnumerable<TableDeclaration> DeclareTables()
        {
            yield return this.Declare<OpenIdConfigurationRecord>();
        }

        public ICrudStore Archive { get; }

        //This is intentionally left blank
        public IEnumerable<TableDeclaration> DeclareArchives()
        {
            return new List<TableDeclaration>();
        }

        public void DeleteOpenIdConfiguration()
        {
            On(openId => openId.DeleteAll());
        }

        public ServerUltimateOpenIdConfiguration GetConfigurationOrNull()
        {
            return From(openId =>
            {
                // QuerySingle gives a Maybe, Select maps a present record to the domain type, and
                // Otherwise turns an empty result into null, so with no row stored the caller gets
                // null rather than an exception.
                Maybe<OpenIdConfigurationRecord> maybe = openId.QuerySingle();
                Maybe<ServerUltimateOpenIdConfiguration> maybe1 = maybe.Select(o => o.ToDomain());
                return maybe1.Otherwise(() => null);
            });
        }

        public void SaveConfiguration(ServerUltimateOpenIdConfiguration configuration)
        {
            // FromDomain always sets Id to 1, so every save targets the same primary key, and
            // InsertOrReplace overwrites the earlier row instead of adding another.
            On(openId => openId.InsertOrReplace(OpenIdConfigurationRecord.FromDomain(configuration)));
        }

        private void On(Action<CrudTable<OpenIdConfigurationRecord>> action)
        {
            Store.On(action);
        }

        private T From<T>(Func<CrudTable<OpenIdConfigurationRecord>, T> func)
        {
            return Store.From(func);
        }
    }
}
