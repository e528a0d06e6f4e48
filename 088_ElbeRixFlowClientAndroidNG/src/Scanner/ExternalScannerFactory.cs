/*
 * Chooses the device's external scanner by checking which vendor scanner service package is
 * installed. The chosen vendor scanner is paired with the shared Bluetooth Zebra scanner through a
 * composite. Each GetExternalScanner call reads the installed package list once and checks in a
 * fixed order: Symbol, then Intermec, then Datalogic. If none is found, the Bluetooth scanner
 * alone is returned. Every call builds a new vendor scanner, but the Bluetooth scanner instance
 * passed to the constructor is reused.
 */
using Android.App;
using Android.Content.PM;
using ElbeRix.Flow.Client.Android.NG.Scanner.Datalogic;
using ElbeRix.Flow.Client.Android.NG.Scanner.Intermec;
using ElbeRix.Flow.Client.Android.NG.Scanner.Symbol;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;

namespace ElbeRix.Flow.Client.Android.NG.Scanner;

internal class ExternalScannerFactory : IExternalScannerFactory
{
    public const string DataWedgePackage = "com.symbol.datawedge";

    public const string DataCollectionServicePackage = "com.intermec.datacollectionservice";

    public const string DatalogicServicePackage = "com.datalogic.service";

    private readonly PackageManager _packageManager;

    private readonly Application _application;

    private readonly IPersistentStorage _persistentStorage;

    private readonly ISerializer _serializer;

    private readonly IExceptionCaughtLogger _caughtLogger;

    private readonly IUIThreadRunner _runner;

    /// <summary>
    /// The same instance goes into every composite and is the fallback result, so its enabled flag
    /// is shared across all of them.
    /// </summary>
    private readonly BluetoothDcsZebraScanner _zebraDcsScanner;

    public ExternalScannerFactory(IUIThreadRunner runner, PackageManager packageManager, Application application, IPersistentStorage persistentStorage, ISerializer serializer, IExceptionCaughtLogger caughtLogger, BluetoothDcsZebraScanner zebraDcsScanner)
    {
        _runner = runner;
        _packageManager = packageManager;
        _application = application;
        _persistentStorage = persistentStorage;
        _serializer = serializer;
        _caughtLogger = caughtLogger;
        _zebraDcsScanner = zebraDcsScanner;
    }

    public IExternalScanner GetExternalScanner()
    {
        var packages = GetInstalledPackages();

        // Order matters: a device with both DataWedge and another vendor service gets the Symbol
        // scanner.
        if (HasSymbolPackageInstalled(packages))
        {
            return new CompositeExternalScanner(new SymbolScanner(_runner, _application), _zebraDcsScanner);
        }
        if (HasIntermecPackageInstalled(packages))
        {
            return new CompositeExternalScanner(new IntermecScanner(_runner, _application, _persistentStorage, _serializer, _caughtLogger), _zebraDcsScanner);
        }
        if (HasDatalogicPackageInstalled(packages))
        {
            return new CompositeExternalScanner(new DatalogicScanner(_runner, _application, _caughtLogger), _zebraDcsScanner);
        }

        return _zebraDcsScanner;
    }

    private IList<ApplicationInfo> GetInstalledPackages()
    {
        // Flags value 0 asks for no extra package data; only PackageName is read below.
        return _packageManager.GetInstalledApplications(0);
    }

    private bool HasSymbolPackageInstalled(IList<ApplicationInfo> packages)
    {
        // String.Equals here is an exact, case-sensitive ordinal match on the package name.
        return packages.Any(package => package.PackageName.Equals(DataWedgePackage));
    }

    private bool HasIntermecPackageInstalled(IList<ApplicationInfo> packages)
    {
        return packages.Any(package => package.PackageName.Equals(DataCollectionServicePackage));
    }

    private bool HasDatalogicPackageInstalled(IList<ApplicationInfo> packages)
    {
        return packages.Any(package => package.PackageName.Equals(DatalogicServicePackage));
    }
}
