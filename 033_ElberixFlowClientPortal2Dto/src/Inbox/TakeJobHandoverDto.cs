/*
 * Carries a single handover identity string in a job handover request.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Inbox;

public class TakeJobHandoverDto
{
    public string HandoverIdentity { get; set; }
}
