// The friends job, run as a returning user runs it from home's menu: the friend list and a release, the sent
// requests and a cancel, the received requests accepted and rejected, the search by user id (the own id and an
// unknown one refused) and a request sent, refused by a player whose friends are full; then the player's own caps and
// a search during maintenance.
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Sharing this xUnit collection keeps these tests from running in parallel with the other
    /// tests that drive the same engine loop.
    /// </summary>
    [Collection("EngineLoop")]
    public class FriendTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so every test ends
        /// by stopping the game that it booted.
        /// </summary>
        public void Dispose()
        {
            Start.Boot.Stop();
        }

        /// <summary>
        /// This waits for either the yes/no popup or the plain message popup, whichever comes
        /// first. If neither shows in time, the screen dump becomes the failure text. Then it taps
        /// the named button.
        /// </summary>
        private static void Answer(string button)
        {
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.PopupMessageQuestion) || Player.On(UIScene.Id.PopupMessage)), Touchscreen.Screen());
            Assert.Null(Touchscreen.Tap(button));
        }

        /// <summary>
        /// Only the input and the tap happen here; no frames are run, so every caller waits for the
        /// search's outcome itself.
        /// </summary>
        private static void Search(int id)
        {
            Assert.Null(Touchscreen.Type("userInput", id.ToString()));
            Assert.Null(Touchscreen.Tap("mainObject/Search"));
        }

        [Fact]
        public void FriendsAreReleasedRequestsCancelledAnsweredAndSentWithinTheCaps()
        {
            // The returned user is the server-side record. Later asserts read its friend and
            // request lists directly, beside what the screen shows.
            User user = Player.AtHome();
            State state = Start.Boot.Server.State;
            Assert.Null(Touchscreen.Tap("Menu"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Menu)));
            Assert.Null(Touchscreen.Tap("Friend"));
            // The badge counts two received requests: Sora (9004) is accepted and Yuna (9005)
            // declined further down.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Friend) && Player.Shows("friendReceiveNum: 2")));

            Assert.Null(Touchscreen.Tap("List"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendOverview) && Player.Shows("FriendCardView#1/name: Aoi") && Player.Shows("FriendCardView#2/name: Ren")));
            // The first release is cancelled, so the list must stay as it was. Only the second,
            // confirmed with OK, removes Aoi.
            Assert.Null(Touchscreen.Tap("FriendCardView#1/buttonRequest"));
            Answer("CancelBt");
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendOverview)));
            Assert.Null(Touchscreen.Tap("FriendCardView#1/buttonRequest"));
            Answer("OkBt");
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendOverview) && !Player.Shows("name: Aoi") && Player.Shows("name: Ren")));
            // The release takes effect on both sides. Ren (9002) is the only friend left, and Aoi
            // (9001) no longer lists the user.
            Assert.Equal(new[] { 9002 }, user.Friends.ToArray());
            Assert.DoesNotContain(user.Id, state.Users[9001].Friends);

            Assert.Null(Touchscreen.Tap("Panel - FriendOverview/Friend"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Friend)));
            Assert.Null(Touchscreen.Tap("Apply"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendOutgoingOverview) && Player.Shows("name: Mio")));
            // Cancelling the only sent request, to Mio, must leave the user's outgoing list empty.
            Assert.Null(Touchscreen.Tap("buttonRequest"));
            Answer("OkBt");
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendOutgoingOverview) && !Player.Shows("name: Mio")));
            Assert.Empty(user.FriendRequests);

            Assert.Null(Touchscreen.Tap("Panel - FriendOutgoingOverview/Friend"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Friend)));
            Assert.Null(Touchscreen.Tap("Approval"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendIncomingOverview) && Player.Shows("name: Sora") && Player.Shows("name: Yuna")));
            // "(Clone)#1" is the first incoming card, Sora's. Accepting it adds 9004 to the user's
            // friends.
            Assert.Null(Touchscreen.Tap("FriendCardView(Clone)#1/buttonRequest"));
            Answer("OkBt");
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendIncomingOverview) && !Player.Shows("name: Sora")));
            Assert.Contains(9004, user.Friends);
            // A declined request is removed from the sender's list (9005's), not the user's, and
            // makes no friendship.
            Assert.Null(Touchscreen.Tap("Decline"));
            Answer("OkBt");
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendIncomingOverview) && !Player.Shows("name: Yuna")));
            Assert.Empty(state.Users[9005].FriendRequests);
            Assert.DoesNotContain(9005, user.Friends);

            // Both answered, no count of received requests is left. The search: the own id and an unknown id are refused, a request
            // goes out, a full player refuses it.
            Assert.Null(Touchscreen.Tap("Panel - FriendIncomingOverview/Friend"));
            // With both received requests answered, the badge's count is gone rather than showing
            // zero.
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Friend) && !Player.Shows("friendReceiveNum")));
            Assert.Null(Touchscreen.Tap("Panel - Friend/Search"));
            // Searching the own id is refused on the client. The error object is checked at once,
            // without running frames, so the search never waits on the server.
            Search(user.Id);
            Assert.NotNull(GameObject.Find("FriendSearchPanel/searchSelfIdErrorObject"));
            Assert.Null(Touchscreen.Tap("searchSelfIdErrorObject/Close"));
            // An unknown id (99) reaches the server. The result screen then opens with its error
            // dialog instead of a card.
            Search(99);
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.UserSearchResult) && GameObject.Find("Panel - UserSearchResult/errorDialog") != null));
            Assert.Null(Touchscreen.Tap("ReSearch"));
            Search(9006);
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.UserSearchResult) && Player.Shows("name: Rin")));
            Assert.Null(Touchscreen.Tap("buttonRequest"));
            Answer("OkBt");
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Friend)));
            // The request to Rin (9006) is recorded as the user's only outgoing request.
            Assert.Equal(new[] { 9006 }, user.FriendRequests.ToArray());
            Assert.Null(Touchscreen.Tap("Panel - Friend/Search"));
            Search(9007);
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.UserSearchResult) && Player.Shows("name: Kai")));
            Assert.Null(Touchscreen.Tap("buttonRequest"));
            Answer("OkBt");
            // Kai (9007) has full friends. The refusal text shows, and the outgoing list still
            // holds only 9006.
            Assert.True(Frames.Until(() => Player.Shows("相手のフレンド数が最大のため、\\n申請できませんでした。")));
            Assert.Equal(new[] { 9006 }, user.FriendRequests.ToArray());
            // This second answer closes the refusal message.
            Answer("OkBt");

            // The player's own caps: friends and requests at the limit stop the search, friends at the limit an approval.
            user.Status["friend_max_number"] = user.Friends.Count + user.FriendRequests.Count;
            Assert.Null(Touchscreen.Tap("Panel - UserSearchResult/Friend"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Friend)));
            Assert.Null(Touchscreen.Tap("Panel - Friend/Search"));
            // The cap now equals friends plus requests, so the search is refused before any result
            // shows. For example, with friends {9002, 9004} and request {9006}, the cap is 3 and
            // the sum is already 3.
            Search(9005);
            Assert.True(Frames.Until(() => Player.Shows("申請数が最大のため、\\n検索できませんでした。")));
            Answer("OkBt");
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Friend)));
            // Next the cap equals the friends alone. Yuna's request is put back on 9005's list, so
            // that both a search and an approval meet the full-friends refusal.
            user.Status["friend_max_number"] = user.Friends.Count;
            state.Users[9005].FriendRequests.Add(user.Id);
            Assert.Null(Touchscreen.Tap("Panel - Friend/Search"));
            Search(9005);
            Assert.True(Frames.Until(() => Player.Shows("フレンド数が最大のため、\\n検索できませんでした。")));
            Answer("OkBt");
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Friend)));
            Assert.Null(Touchscreen.Tap("Approval"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.FriendIncomingOverview) && Player.Shows("name: Yuna")));
            Assert.Null(Touchscreen.Tap("buttonRequest"));
            Answer("OkBt");
            Assert.True(Frames.Until(() => Player.Shows("フレンド数が最大のため、\\n承認できませんでした。")));
            // The refused approval leaves Yuna out of the friends.
            Assert.DoesNotContain(9005, user.Friends);
        }

        // A search during maintenance shows the server's maintenance message.
        [Fact]
        public void ASearchDuringMaintenanceShowsTheMaintenanceMessage()
        {
            Player.AtHome();
            Assert.Null(Touchscreen.Tap("Menu"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Menu)));
            Assert.Null(Touchscreen.Tap("Friend"));
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Friend)));
            Assert.Null(Touchscreen.Tap("Panel - Friend/Search"));
            // Maintenance is switched on only after the friend panel has loaded, so the search
            // request is the first call to meet it.
            Start.Boot.Server.State.Maintenance = true;
            Search(9006);
            Assert.True(Frames.Until(() => Player.On(UIScene.Id.Maintenance)), Touchscreen.Screen());
        }

        // The server's refusals of a request, in the order it checks them (the client shows each code's text).
        [Fact]
        public void TheServerRefusesRequestsToFriendsTwiceBothWaysAndPastTheCaps()
        {
            // This server is never started. Api.Call runs directly against its State, with no HTTP
            // in between.
            State state = new Server().State;
            User user = state.CreateUser("Player", "dev");
            // The helper sends a friend request from the new user and returns only the answer's
            // "res" code.
            Func<int, int> request = target => (int)Api.Call(state, "friend/request.php", new System.Collections.Generic.Dictionary<string, string>
                { { "uuid", user.Uuid }, { "target_user_masters_id", target.ToString() } })["res"];
            // Aoi (9001) is a friend and gives 2001. Sora (9004) has already asked the user and
            // gives 2002. 9003 gives 2003, and Kai (9007), whose friends are full, gives 2004.
            Assert.Equal(2001, request(9001));
            Assert.Equal(2002, request(9004));
            Assert.Equal(2003, request(9003));
            Assert.Equal(2004, request(9007));
            // A cap equal to friends plus requests refuses with 2005. One more slot lets the
            // request to 9006 through with 0.
            user.Status["friend_max_number"] = user.Friends.Count + user.FriendRequests.Count;
            Assert.Equal(2005, request(9006));
            user.Status["friend_max_number"] = user.Friends.Count + user.FriendRequests.Count + 1;
            Assert.Equal(0, request(9006));
            // After the 9006 request, the user is at the cap again. The answer is -3 rather than
            // 2005, so the own id is refused before the caps are checked.
            Assert.Equal(-3, request(user.Id));
        }
    }
}
