// Example of the studio's part in the Flow server's administration (085), which no folder holds: it logs in
// as an administrator through 004's Flow client with 085's device id, hands its admin session to the session
// handler and makes its admin calls: it lists the devices and approves one, then lists the workflows.
// Usage: FlowClientAdmin.Studio.exe <server address> <user> <password> [device id to approve]
using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Client.Remote.Default;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Framework.Storage;

static class Program
{
    static async Task<int> Main(string[] args)
    {
        var client = new FlowClient(args[0], new FlowClientContext(new WebChannelProvider(), new InMemoryStorage(), new InMemoryStorage(),
            new NullIconStorage(), null, null, null, "en", LoginCommon.GetDeviceId(), LoginCommon.GetDeviceName(), SharedClientType.Designer,
            SharedClientSize.Large, false, null, EncryptExternalCredential.NotEnforced));
        var contact = await client.MakeContact(true);
        if (!contact.IsSuccess)
        {
            Console.WriteLine("no contact: " + contact.Failure.Reason);
            return 1;
        }
        var admin = new AdminSession(await contact.Result.StartSession(args[1], args[2], []));
        admin.ServerBusState.PromptError += (e, _) => Console.WriteLine("error: " + e.Message);
        SessionHandler.Current.StartSession(admin);
        Console.WriteLine($"logged in as {args[1]} from device {LoginCommon.GetDeviceId()}");

        var devices = await admin.BasicAdminSession.GetDevices();
        if (devices == null)
            return 1; // refused: the error is printed above
        devices.ForEach(d => Console.WriteLine($"device {d.DeviceId} ({d.Name}, last user {d.LastUser}): {d.Status}"));
        var device = devices.FirstOrDefault(d => args.Length > 3 ? d.DeviceId == args[3] : d.Status != SharedDeviceStatus.Approved);
        if (device == null)
            Console.WriteLine(args.Length > 3 ? $"no device {args[3]}" : "no device waits for approval");
        else
        {
            device.Status = SharedDeviceStatus.Approved;
            Console.WriteLine($"approved {device.DeviceId}: {await admin.BasicAdminSession.SaveDevice(device)}, now "
                + (await admin.BasicAdminSession.GetDevices()).Single(d => d.DeviceId == device.DeviceId).Status);
        }

        await admin.WorkflowAdminSession.ReloadServerObjects(false);
        foreach (var workflow in admin.WorkflowAdminSession.ServerObjects)
            Console.WriteLine($"workflow {workflow.MetaData.Name} ({workflow.Identifier}): {workflow.TotalVersionCount} version(s)");
        return 0;
    }
}
