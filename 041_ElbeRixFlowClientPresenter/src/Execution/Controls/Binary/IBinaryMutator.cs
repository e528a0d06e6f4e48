/*
 * Writes a two-option control's choice by setting whether option one is selected.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Binary
{
    public interface IBinaryMutator
    {
        void SetOptionOneValue(bool selected);
    }
}
