using System;
using System.Linq;
using DalraVo.GDPRService;
using StandIn;
using StandIn.Servers;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The consent (GDPR) service as the start joins it, against the consent server stand-in on a free port, answered
/// through the console host's touch: the first run's terms and consent dialogs, the settings dialog with its data
/// requests and consent toggle, a changed policy, and a start without the server.
/// </summary>
public class ConsentTests : IDisposable
{
    readonly ConsentServer server = new ConsentServer();

    public ConsentTests()
    {
        // Port 0 lets the system choose a free port, and BaseUrl then carries the port that was
        // chosen.
        server.Start(0);
        // Mapping must come before NewDevice, because the service contacts the host as the device
        // starts.
        HostMap.Set(HostMap.ConsentHost, server.BaseUrl);
        TestGame.NewDevice();
    }

    public void Dispose()
    {
        HostMap.Set(HostMap.ConsentHost, null);
        server.Stop();
    }

    static GDPRService Service => GDPRService.GetInstance();

    /// <summary>
    /// A dialog counts as shown only when the dump has a Title line with exactly this text in
    /// quotes.
    /// </summary>
    static bool Shown(string title) => Screen().Contains("Title: \"" + title + "\"");

    void AcceptTermsAndConsent()
    {
        Assert.True(Engine.RunUntil(() => Shown("Terms Of Use"), 5f));
        // The terms dialog offers no way to refuse, only acceptance.
        Assert.DoesNotContain("DenyButton", Screen());
        Do("tap AcceptButton");
        Assert.True(Shown("Privacy Policy"));
        Do("tap AcceptButton");
        // The consent reaches the server asynchronously, so the test waits for the single record
        // rather than checking at once.
        Assert.True(Engine.RunUntil(() => server.Consents.Count == 1, 5f));
    }

    static void OpenSettings()
    {
        Do("tap PrivacySettingsButton");
        // The settings dialog is recognised by its title, DalraVo.
        Assert.True(Engine.RunUntil(() => Shown("DalraVo"), 5f));
    }

    [Fact]
    public void FirstRunAsksTermsThenConsentStoresAndSendsTheAnswersAndTheNextStartAsksNothing()
    {
        AcceptTermsAndConsent();
        Assert.True(Service.IsConsentGiven());
        var consent = server.Consents.Values.Single();
        Assert.Equal(("all", "Android", true), (consent.Consent, consent.Platform, consent.ForCurrentPolicy));

        // The request count is taken before the restart so the test can show that the second start
        // sends nothing.
        int requests = server.RequestLog.Count;
        TestGame.Restart();
        Engine.Run(2f);
        Assert.DoesNotContain("Title:", Screen());
        Assert.True(Service.IsConsentGiven());
        Assert.Equal(requests, server.RequestLog.Count);
    }

    [Fact]
    public void SettingsDialogShowsThePrivacyPolicyAndTheTermsInTwoTabs()
    {
        AcceptTermsAndConsent();
        OpenSettings();
        // The first line of each text serves as a marker for which tab is visible.
        string privacy = server.PrivacyContent.Split('\n')[0], terms = server.TermsContent.Split('\n')[0];
        Assert.Contains(privacy, Screen());
        Assert.DoesNotContain(terms, Screen());

        Do("tap TermsTab");
        Assert.Contains(terms, Screen());
        Assert.DoesNotContain(privacy, Screen());
        Do("tap SettingsCloseButton");
        Assert.False(Shown("DalraVo"));
    }

    [Fact]
    public void DataRequestsByEmailReachTheServerOnceAndAnEmptyEmailShowsTheError()
    {
        // Settings opened a second time: one tap still sends one request. Only the delete request is told as one.
        AcceptTermsAndConsent();
        int deleteEvents = 0;
        // The handler counts delete events, so the test can show that a second opening of settings
        // does not double them.
        GDPRService.OnDeleteRequest += () => deleteEvents++;
        OpenSettings();
        Do("tap SettingsCloseButton");
        OpenSettings();
        Do("tap RequestDataButton");
        // Sending the form with no email typed must bring up the error dialog, and nothing reaches
        // the server.
        Do("tap FormPositiveButton");
        Assert.True(Shown("Something Went Wrong"));
        Do("tap ErrorCloseButton");

        Do("tap RequestDataButton");
        Do("type EmailInput player@example.com");
        Do("tap FormPositiveButton");
        Do("tap DeleteDataButton");
        Do("type EmailInput player@example.com");
        // In the delete form, the request is sent with the negative button, and the test waits for
        // exactly one request of each kind.
        Do("tap FormNegativeButton");
        Assert.True(Engine.RunUntil(() => server.DeleteRequests.Count == 1 && server.InfoRequests.Count == 1, 5f));
        // The extra second gives any duplicate request time to arrive before the counts are
        // checked as single.
        Engine.Run(1f);
        Assert.Equal("player@example.com", server.InfoRequests.Single().Email);
        Assert.Equal("player@example.com", server.DeleteRequests.Single().Email);
        Assert.False(Shown("Something Went Wrong"));
        Assert.Equal(1, deleteEvents);
    }

    [Fact]
    public void ChangingConsentWithTheToggleStoresAndSendsIt()
    {
        AcceptTermsAndConsent();
        OpenSettings();
        Do("tap ChangeConsentButton");
        Assert.Contains("Your consent", Screen());
        Assert.Contains("ConsentToggle [toggle on]", Screen());

        // Switching the toggle off and closing stores the refusal at once on the device, while the
        // server's record changes only later, so the server side is waited on.
        Do("tap ConsentToggle");
        Do("tap ToggleCloseButton");
        Assert.False(Service.IsConsentGiven());
        Assert.True(Engine.RunUntil(() => !server.Consents.Values.Single().Given, 5f));
    }

    [Fact]
    public void APrivacyPolicyChangedOnTheServerAsksForConsentAgain()
    {
        AcceptTermsAndConsent();
        server.SetPolicyVersion(PolicyKind.Privacy, "v2", "PRIVACY POLICY v2");

        // A week later a start looks for new versions in the background; the start after that asks again.
        PlayerPrefs.SetString("GDPR_LASTUPDATE", DateTimeOffset.UtcNow.AddDays(-8).ToUnixTimeMilliseconds().ToString());
        TestGame.Restart();
        // This start drops consent in the background after fetching terms, and shows no dialog
        // yet.
        Assert.True(Engine.RunUntil(() => !Service.IsConsentGiven() && server.RequestLog.Last().Contains("/v1/terms"), 5f));
        TestGame.Restart();
        // The dialog appears at the next start and shows the server's new policy text.
        Assert.True(Shown("Privacy Policy"));
        Assert.Contains("PRIVACY POLICY v2", Screen());

        Do("tap AcceptButton");
        Assert.True(Engine.RunUntil(() => server.Consents.Values.Single().PrivacyHash == "v2", 5f));
    }

    [Fact]
    public void WithoutTheServerTheGameStartsAsksNothingAndTheSettingsShowTheGamesOwnTexts()
    {
        // The server is stopped before the new device starts, so the consent calls fail from the
        // very first start.
        server.Stop();
        TestGame.NewDevice();
        Engine.Run(2f);
        Assert.DoesNotContain("Title:", Screen());
        Assert.DoesNotContain("Please wait", Screen());
        // Without any answer from the server, the service never becomes compliant, yet the game
        // starts without showing a dialog.
        Assert.False(Service.IsCompliant());

        OpenSettings();
        Assert.Contains(server.PrivacyContent.Split('\n')[0], Screen());
        Do("tap TermsTab");
        Assert.Contains(server.TermsContent.Split('\n')[0], Screen());
    }
}
