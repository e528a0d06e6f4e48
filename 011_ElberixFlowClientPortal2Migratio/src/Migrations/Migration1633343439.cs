/*
 * Reworks portal theming in five raw SQL steps. It removes the PortalContentBackgroundColor
 * property, sets the Theme property to the ElberixRoyalBlue base theme and adds IsThemeExtended
 * set to False. It then creates a Theme table and seeds two rows, Elberix and Dark. Every color
 * column in Theme holds a JSON object: the primary and secondary colors have light, dark and base
 * keys, the text colors have medium, light and base keys, and the two background columns hold only
 * a base key.
 */
using System;
using Elberix.Flow.Client.Portal2.DAL.Enums;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1633343439 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1633343439;

        public Migration1633343439(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // Removes the old background color setting, including every row with that key if there
            // are several.
            this.executeRawSqlService.Execute($"DELETE FROM PortalProperty WHERE PropertyKey == 'PortalContentBackgroundColor';");

            // The value is the string form of BaseThemes.ElberixRoyalBlue. Only an existing Theme
            // row changes, so nothing is written if that key is absent.
            this.executeRawSqlService.Execute($"UPDATE PortalProperty SET PropertyValue = '{BaseThemes.ElberixRoyalBlue}' WHERE PropertyKey = 'Theme'");

            // The stored text 'False' uses a capital F, the same text that .NET's bool.ToString
            // produces.
            this.executeRawSqlService.Execute(@"INSERT INTO PortalProperty (
                        PropertyKey,
                        PropertyValue)
                    VALUES
                        ('IsThemeExtended',
                        'False');
                    ");

            // Id is an INTEGER PRIMARY KEY and each color column is plain TEXT, so the JSON inside
            // is never checked by the database.
            this.executeRawSqlService.Execute(@"CREATE TABLE Theme (
                Id                  INTEGER PRIMARY KEY,
                Name                TEXT,
                PrimaryColor        TEXT,
                SecondaryColor      TEXT,
                Text                TEXT,
                PrimaryText         TEXT,
                SecondaryText       TEXT,
                Background          TEXT,
                DashboardBackground TEXT);
            ");

            // Inside this verbatim string each doubled quote becomes a single double quote, so
            // every color column receives valid JSON. The eight-digit hex values carry an alpha
            // channel.
            this.executeRawSqlService.Execute(@"INSERT INTO Theme (
                Id,
                Name,
                PrimaryColor,
                SecondaryColor,
                Text,
                PrimaryText,
                SecondaryText,
                Background,
                DashboardBackground)
            VALUES 
                ('1',
                'Elberix',
                '{""light"":""#a4d4f0"",""dark"":""#1d76ab"",""base"":""#4DAAE1""}',
                '{""light"":""#ffffff"",""dark"":""#c4c4c4"",""base"":""#f7f7f7""}',
                '{""medium"":""#595959CC"",""light"":""#59595999"",""base"":""#595959""}',
                '{""medium"":""#ffffffCC"",""light"":""#ffffff99"",""base"":""#ffffff""}',
                '{""medium"":""#494949CC"",""light"":""#49494999"",""base"":""#494949""}',
                '{""base"":""#ffffff""}',
                '{""base"":""#dfdfdf""}');
            ");

            // The Dark row uses the same PrimaryColor as the Elberix row and differs in the
            // secondary, text and background colors.
            this.executeRawSqlService.Execute(@"INSERT INTO Theme (
                Id,
                Name,
                PrimaryColor,
                SecondaryColor,
                Text,
                PrimaryText,
                SecondaryText,
                Background,
                DashboardBackground)
            VALUES
                ('2',
                'Dark',
                '{""light"":""#a4d4f0"",""dark"":""#1d76ab"",""base"":""#4DAAE1""}',
                '{""light"":""#808080"",""dark"":""#1a1a1a"",""base"":""#4d4d4d""}',
                '{""medium"":""#ffffffCC"",""light"":""#ffffff99"",""base"":""#dadada""}',
                '{""medium"":""#000000CC"",""light"":""#00000099"",""base"":""#000000""}',
                '{""medium"":""#ffffffCC"",""light"":""#ffffff99"",""base"":""#c9c9c9""}',
                '{""base"":""#464646""}',
                '{""base"":""#313131""}');
            ");
        }
    }
}
