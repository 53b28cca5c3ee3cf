/*
 * Shares and contacts through Config's addresses. It shares a link through the Facebook SDK and,
 * with Application.OpenURL, opens a Twitter share with the escaped link, a mailto feedback email
 * and the store review page.
 */
using System;
using Facebook.Unity;
using UnityEngine;

public class SocialManager : Singleton<SocialManager>
{
    private const string EmailSubject = "Feedback";

    public void ShareToFb()
    {
        FB.ShareLink(new Uri(Config.ShareUrl));
    }

    public void ShareToTwitter()
    {
        Application.OpenURL(Config.TwitterShareUrl + Uri.EscapeDataString(Config.ShareUrl));
    }

    public void SendEmail()
    {
        Application.OpenURL("mailto:" + Config.SupportEmail + "?subject=" + Uri.EscapeDataString(EmailSubject));
    }

    public void OpenReview()
    {
        Application.OpenURL(Config.StoreReviewUrl);
    }
}
