using System.Windows.Forms;

namespace Elberix.Flow.Studio.Common.Forms
{
    /// <summary>
    /// The base of the studio's forms; the launcher's login form uses nothing of it beyond Form.
    /// </summary>
    public class ExceptionHandleForm : Form
    {
    }
}
