namespace Bravarel
{
    /// <summary>
    /// A conversation of the mailbox. AllDiscussions only names it as a list type; the discussions
    /// themselves are DiscussionDB rows.
    /// </summary>
    public class Conversation
    {
    }
}
