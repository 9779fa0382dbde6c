/*
 * Sends like, dislike and free-text feedback as events through Reg.PlatformAPI, which must be set
 * first or these calls throw NullReferenceException.
 */
using UnityEngine;

public class FeedbackUtils
{
	public FeedbackUtils ()
	{
	}

    public static void Like(string level)
    {
        Reg.PlatformAPI.ReportEvent("feedback", level, "like");
    }

    public static void Dislike(string level)
    {
		Reg.PlatformAPI.ReportEvent("feedback", level, "dislike");
    }

    public static void Feedback(string level, string name, string content)
	{
		// Newlines become spaces, and name and content are joined with "__": a name of A, newline,
		// B with content "hi" gives the label "A B__hi".
		Reg.PlatformAPI.ReportEvent("edit", level, name.Replace ("\n"," ") + "__" + content.Replace("\n"," "));
	}

    public static void NewIdeaFeedback (string level, string name, string content)
    {
		Reg.PlatformAPI.ReportEvent("idea_edit", level, name.Replace ("\n"," ") + "__" + content.Replace("\n"," "));
    }
}
