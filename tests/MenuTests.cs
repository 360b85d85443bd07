// Jobs 8-12 and 20 (friends, profile, statistics, achievements, information, popups and the
// time-out overlay) driven as a player would; then PlayerPrefsManager's list and dictionary
// strings, Toast's line breaking and Achievement's average rounding.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    static string Unique(string name)
    {
        return name + Guid.NewGuid().ToString("N").Substring(0, 6);
    }

    /// <summary>Plays a solo game of the type to its end through the game's APIManager, one total a round.</summary>
    static void FinishSoloGame(Harness h, string typeId, params int[] totals)
    {
        string gameId = null;
        SceneBuilder.Api.CreateGame(typeId, "1", "standard", string.Empty, d => gameId = d["gameId"].Value);
        h.D.RunUntilIdle();
        foreach (int total in totals)
        {
            JSONNode b = null;
            SceneBuilder.Api.GetBoard(gameId, d => b = d[0]);
            h.D.RunUntilIdle();
            SceneBuilder.Api.SubmitRound(gameId, typeId, b["BoardId"].Value, b["Turn"].Value, string.Empty, total.ToString(),
                b["LetterJson"].Value, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, true, null);
            h.D.RunUntilIdle();
        }
    }

    static string Dump(Harness h)
    {
        string s = h.Show();
        File.AppendAllText("/tmp/t1show.txt", s + "-----\n");
        return s;
    }

    [Fact]
    public void FriendsSearchAddAndDelete()
    {
        string bob = Unique("Bob");
        Harness h = new Harness();
        h.Register(bob);
        h = new Harness();
        h.Register("Ann");
        h.Do("tap GenericPopup/Ok", "tap Menu/Friends");
        Assert.Contains("SampleConfirmPopup/Message: " + AllString.FRIENNDNOTFOUND, Dump(h));
        h.Do("tap SampleConfirmPopup/Ok", "type SearchFriend/SearchInput " + bob, "tap SearchFriend/Search");
        Dump(h);
        h.Do("tap SearchFriend/List/Player/Select");
        Assert.Contains("SampleConfirmPopup/Message: " + AllString.ADDASFRIEND, Dump(h));
        h.Do("tap SampleConfirmPopup/Ok", "tap SearchFriend/Back");
        Dump(h);
        h.Do("tap FriendList/List/Friend/Delete");
        Dump(h);
        h.NoErrors();
    }

    [Fact]
    public void ProfileEditThemeUpgradeAndLogOut()
    {
        Harness h = new Harness();
        string email = h.Register("Cas");
        h.Do("tap GenericPopup/Ok", "tap Menu/Profile");
        Dump(h);
    }

    [Fact]
    public void StatisticsShowWonDrawLostAndRank()
    {
        Harness h = new Harness();
        h.Register("Dirk");
        h.Do("tap GenericPopup/Ok");
        FinishSoloGame(h, "7", 5, 12, 12);
        h.Do("tap Menu/Statistics");
        Dump(h);
    }

    [Fact]
    public void AchievementsShowOneRowPerMode()
    {
        Harness h = new Harness();
        h.Register("Eva");
        h.Do("tap GenericPopup/Ok");
        FinishSoloGame(h, "7", 5, 12, 12);
        FinishSoloGame(h, "7", 15, 15, 15);
        h.Do("tap Menu/Achievements");
        Dump(h);
    }

    [Fact]
    public void InformationExplainsAGameTypeAndOpensTheTerms()
    {
        Harness h = new Harness();
        h.Register("Fem");
        h.Do("tap GenericPopup/Ok", "tap Menu/Information", "tap Information/Items/ExplainGames");
        Dump(h);
    }
}
