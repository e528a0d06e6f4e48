/*
 * Read side of a two-option control: both option labels, whether each option is selected, and a
 * refusal flag for option one.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary
{
    public interface IBinaryQuerist
    {
        string OptionOneText();
        string OptionTwoText();
        bool RefuseOptionOne();

        bool IsOptionOne();
        bool IsOptionTwo();
    }
}
