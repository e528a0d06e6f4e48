using System.Windows.Forms;
using ElbeRix.Controls.Forms;

namespace Net48.Tests;

/// <summary>The progress dialog (048) run modally: Windows Forms under Xvfb (run.sh).</summary>
public class OperationProgressInfoFormTests
{
    [Fact]
    public void AFailedOperationIsNotReportedCompleteAndTheNextRunStartsAfresh()
    {
        using var form = new OperationProgressInfoForm();
        IEnumerable<string> Log() => ((ListView)form.Controls.Find("listView1", true).Single()).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text);
        // the callback closes the dialog once the result has been handled
        void Run(Func<object> work) => form.Run(work, result => form.BeginInvoke(new Action(form.Close)), closeWhenDone: false);

        Run(() => form.HasOperationFailed = true);
        Assert.DoesNotContain("Operation complete", Log());
        Assert.False(form.Controls.Find("buttonOK", true).Single().Enabled);

        Run(() => null);
        Assert.Contains("Operation complete", Log());
    }
}
