/*
 * Registers an iframe portlet plugin with the portal through raw SQL. Install writes one plugin
 * row, then two command rows that find that plugin's Id by its code. Update and translation lookup
 * do nothing, and Uninstall is not supported.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.IFrame
{
    public class IFramePluginPackage : IPluginPackage, IInstallable, ITranslatable, IRemovable, IPluginManifest
    {
        private const string PluginCode = "Iframe";

        private const string VersionNumber = "5.10.2.0";
        
        private readonly IExecuteRawSqlService _executeRawSqlService;
        /// <summary>
        /// A null executor fails here, so Install can use the field without a check.
        /// </summary>
        public IFramePluginPackage(IExecuteRawSqlService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }
            _executeRawSqlService = executeRawSqlService;
        }

        public string Code => PluginCode;

        public string Description { get; private set; }

        public string Version => VersionNumber;

        public IList<IError> Install()
        {
            _executeRawSqlService.Execute(
                @"INSERT [dbo].[Plugin] ([Code], [Description], [Version]) VALUES (N'Iframe', N'Iframe', N'5.10.0.0')",
                false);
            // These inserts must run after the plugin insert, because PluginId comes from a
            // subquery on Code 'Iframe'. If that code matches several rows, top 1 with no ORDER BY
            // may pick any of them.
            _executeRawSqlService.Execute(@"INSERT [dbo].[Command] ([Code], [CommandType], [PluginId]) VALUES (N'onRowSelected', 0, (select top 1 Id from [dbo].[Plugin] where [Code] = 'Iframe' ))", false);
            _executeRawSqlService.Execute(@"INSERT [dbo].[Command] ([Code], [CommandType], [PluginId]) VALUES (N'onRefresh', 0, (select top 1 Id from [dbo].[Plugin] where [Code] = 'Iframe' ))", false);

            return null;
        }

        public IList<IError> Update()
        {
            return null;
        }

        /// <summary>
        /// Returns an empty dictionary whatever id is passed.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            return new Dictionary<string, string>();
        }
        public IList<IError> Uninstall()
        {
            throw new NotSupportedException();
        }
    }
}
