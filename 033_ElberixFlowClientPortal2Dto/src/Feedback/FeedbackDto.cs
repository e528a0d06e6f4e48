/*
 * User feedback: a category, a subject, a description and the sender's email address.
 */
namespace Elberix.Flow.Client.Portal2.Dto.Feedback;

public class FeedbackDto
{
    public string Category { get; set; }
    public string UserSubject { get; set; }
    public string Description { get; set; }
    public string SenderEmail { get; set; }
}
