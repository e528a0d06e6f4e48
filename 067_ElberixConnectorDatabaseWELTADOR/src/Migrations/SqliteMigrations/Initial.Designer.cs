using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Elberix.Connector.Database.WELTADOR10.DbContext;

#nullable disable

namespace Elberix.Connector.Database.WELTADOR10.Migrations.SqliteMigrations;

[DbContext(typeof (DatabaseConnectorSqliteDbContext))]
[Migration("20231024142950_Initial")]
public partial class Initial : Migration
{
    /// <inheritdoc />
    protected override void Up(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.CreateTable(
            name: "WELTADOR_INVENTORY_PART",
            columns: table => new
            {
                Id = table.Column<int>(type: "INTEGER", nullable: false)
                    .Annotation("Sqlite:Autoincrement", true),
                NCWeltadorConnectStateInventoryPartDestination = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectStateInventoryPartSource = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectInventoryPartDestination = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectInventoryPartSource = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectInventoryPartDestinationKey = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectSchemaName = table.Column<string>(type: "TEXT", nullable: true),
                NcErrorMessage = table.Column<string>(type: "TEXT", nullable: true),
                BatchId = table.Column<string>(type: "TEXT", nullable: true),
                PartNo = table.Column<string>(type: "TEXT", nullable: true),
                Description = table.Column<string>(type: "TEXT", nullable: true),
                UnitMeas = table.Column<string>(type: "TEXT", nullable: true),
                PartStatus = table.Column<string>(type: "TEXT", nullable: true),
                PartProductFamily = table.Column<string>(type: "TEXT", nullable: true),
                PartProductCode = table.Column<string>(type: "TEXT", nullable: true),
                PartCategory = table.Column<string>(type: "TEXT", nullable: true),
                ObsoleteDate = table.Column<DateOnly>(type: "TEXT", nullable: true),
                Revision = table.Column<string>(type: "TEXT", nullable: true),
                Material = table.Column<string>(type: "TEXT", nullable: true),
                PartMaterialBasedOnCost = table.Column<decimal>(type: "TEXT", nullable: true),
                EstimCustomsValueAmtInval = table.Column<decimal>(type: "TEXT", nullable: true),
                CustomsStatNo = table.Column<int>(type: "INTEGER", nullable: true),
                ClassificationStandard = table.Column<string>(type: "TEXT", nullable: true),
                SecondComanyOwner = table.Column<string>(type: "TEXT", nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_WELTADOR_INVENTORY_PART", x => x.Id);
            });

        migrationBuilder.CreateTable(
            name: "WELTADOR_ITEM_CONTRACT",
            columns: table => new
            {
                Id = table.Column<int>(type: "INTEGER", nullable: false)
                    .Annotation("Sqlite:Autoincrement", true),
                NCWeltadorConnectStateItemContractDestination = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectStateItemContractSource = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectItemContractDestination = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectItemContractSource = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectItemContractDestinationKey = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectSchemaName = table.Column<string>(type: "TEXT", nullable: true),
                NcErrorMessage = table.Column<string>(type: "TEXT", nullable: true),
                BatchId = table.Column<string>(type: "TEXT", nullable: true),
                ContractId = table.Column<string>(type: "TEXT", nullable: true),
                PartNo = table.Column<string>(type: "TEXT", nullable: true),
                Line = table.Column<string>(type: "TEXT", nullable: true),
                Rev = table.Column<string>(type: "TEXT", nullable: true),
                Seq = table.Column<string>(type: "TEXT", nullable: true),
                ItemCost = table.Column<decimal>(type: "TEXT", nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_WELTADOR_ITEM_CONTRACT", x => x.Id);
            });

        migrationBuilder.CreateTable(
            name: "WELTADOR_PROJECT_TRIP",
            columns: table => new
            {
                Id = table.Column<int>(type: "INTEGER", nullable: false)
                    .Annotation("Sqlite:Autoincrement", true),
                NCWeltadorConnectStateProjectTripDestination = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectStateProjectTripSource = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectProjectTripDestination = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectProjectTripSource = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectProjectTripDestinationKey = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectSchemaName = table.Column<string>(type: "TEXT", nullable: true),
                NcErrorMessage = table.Column<string>(type: "TEXT", nullable: true),
                BatchId = table.Column<string>(type: "TEXT", nullable: true),
                BabAltNo = table.Column<string>(type: "TEXT", nullable: true),
                BabBuazr = table.Column<string>(type: "TEXT", nullable: true),
                BabCndir = table.Column<string>(type: "TEXT", nullable: true),
                BabCosoh = table.Column<string>(type: "TEXT", nullable: true),
                BabDestKod = table.Column<string>(type: "TEXT", nullable: true),
                BabKebnr = table.Column<string>(type: "TEXT", nullable: true),
                BabLohnr = table.Column<string>(type: "TEXT", nullable: true),
                BabPer1 = table.Column<string>(type: "TEXT", nullable: true),
                BabPer2 = table.Column<string>(type: "TEXT", nullable: true),
                BabRepFlg = table.Column<string>(type: "TEXT", nullable: true),
                BabTripNum = table.Column<string>(type: "TEXT", nullable: true),
                BabUid1 = table.Column<string>(type: "TEXT", nullable: true),
                BabUid2 = table.Column<string>(type: "TEXT", nullable: true),
                BabUtredFlg = table.Column<string>(type: "TEXT", nullable: true),
                BabVar1 = table.Column<string>(type: "TEXT", nullable: true),
                BabVar2 = table.Column<string>(type: "TEXT", nullable: true),
                BabDocDat = table.Column<DateOnly>(type: "TEXT", nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_WELTADOR_PROJECT_TRIP", x => x.Id);
            });

        migrationBuilder.CreateTable(
            name: "WELTADOR_PROJECT_TRIP_ITEM",
            columns: table => new
            {
                Id = table.Column<int>(type: "INTEGER", nullable: false)
                    .Annotation("Sqlite:Autoincrement", true),
                NCWeltadorConnectStateProjectTripItemDestination = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectStateProjectTripItemSource = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectProjectTripItemDestination = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectProjectTripItemSource = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectProjectTripItemDestinationKey = table.Column<string>(type: "TEXT", nullable: true),
                NCWeltadorConnectSchemaName = table.Column<string>(type: "TEXT", nullable: true),
                NcErrorMessage = table.Column<string>(type: "TEXT", nullable: true),
                BatchId = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpPlanId = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpRowNo = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpSeqNo = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpAdtemPt = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpAdtemRef = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpAweek = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpContract = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpForetagst = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpKebnr = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpLedtxt = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpLimAdtemSt = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpLimFasttid = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpLimForm = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpLimGenHt = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpLimOrginst = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpLimTyp = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpLohnr = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrAntk = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrDelServ = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrFkAnok = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrInInt = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrJc = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrKontrlBd = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrLon = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrMb = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrMp = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrOatkEj = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrOtherCost = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrPuOm = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrRek = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrRemiss = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrStafst = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrVer = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrVerks = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrVgkl = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrVgregnk = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrVpow = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrVregio = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrOp = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrPluRa = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMedrPluSm = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpMpTot = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpOperation = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpPer1 = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpPunkt = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpPurCust = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpTyp = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpValAdtemGen = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpValFasttid = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpValForm = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpValGenHt = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpValOrginst = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpValTyp = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpVar1 = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpVar2 = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpVar3 = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpVar4 = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpVar5 = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpVarTimmar = table.Column<decimal>(type: "TEXT", nullable: true),
                BadtrpVer = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpVverks = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpVvgklass = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpVvpow = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpVvreg = table.Column<string>(type: "TEXT", nullable: true),
                BadtrpXxTimmar = table.Column<decimal>(type: "TEXT", nullable: true),
                BadtrpArTimme = table.Column<DateOnly>(type: "TEXT", nullable: true),
                BadtrpDatumDel = table.Column<DateOnly>(type: "TEXT", nullable: true),
                BadtrpSjalvAdatk = table.Column<bool>(type: "TEXT", nullable: true),
                BadtrpValLLkist = table.Column<bool>(type: "TEXT", nullable: true)
            },
            constraints: table =>
            {
                table.PrimaryKey("PK_WELTADOR_PROJECT_TRIP_ITEM", x => x.Id);
            });
    }

    /// <inheritdoc />
    protected override void Down(MigrationBuilder migrationBuilder)
    {
        migrationBuilder.DropTable(
            name: "WELTADOR_INVENTORY_PART");

        migrationBuilder.DropTable(
            name: "WELTADOR_ITEM_CONTRACT");

        migrationBuilder.DropTable(
            name: "WELTADOR_PROJECT_TRIP");

        migrationBuilder.DropTable(
            name: "WELTADOR_PROJECT_TRIP_ITEM");
    }
}
