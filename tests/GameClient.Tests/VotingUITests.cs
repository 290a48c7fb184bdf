/*
 * Tests the voting panel, which turns Feedback entries into rows with counts and colours. Each
 * entry's text packs a vote title and an icon name. Clicking a row or the refresh button sends
 * FeedBack commands to a loopback login server. The first test assembles the panel by hand from
 * scene parts and drives it directly. The second builds the whole game scene logged in as pilot,
 * then checks that both the list requested at start and a list pushed later get drawn.
 */
using System.Collections.Generic;
using System.Linq;
using SqlAdapter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    /// <summary>
    /// The Engine collection makes xUnit run these tests one after another, since they reset and
    /// write the same static engine loop and data model.
    /// </summary>
    [Collection("Engine")]
    public class VotingUITests
    {
        public VotingUITests()
        {
            EngineLoop.Reset();
            // The panel compares each vote's CharacterName with this login name to find the
            // pilot's own vote.
            MainDataModel.Login = new LoginData { Name = "pilot" };
        }

        private static Feedback Vote(string text, string icon, string name)
        {
            // Packs title and icon, so the icon Hangar later shows as the sprite path
            // FastIcon/Hangar.
            return new Feedback { Text = "#VOTE#" + text + "#FastIcon#" + icon, CharacterName = name };
        }

        [Fact]
        public void VotesGroupIntoRowsAndAClickOrTheRefreshAsksTheLoginServer()
        {
            // The expected counts leave out BOT entries: ships has BOT, a and b and counts 2;
            // markets has BOT and pilot and counts 1; drones has only BOT and counts 0.
            MainDataModel.VotingList = new List<Feedback>
            {
                Vote("Больше рынков", "Market", "BOT"),
                Vote("Больше кораблей", "Hangar", "BOT"),
                Vote("Больше дронов", "Skills", "BOT"),
                Vote("Больше рынков", "Market", "pilot"),
                Vote("Больше кораблей", "Hangar", "a"),
                Vote("Больше кораблей", "Hangar", "b")
            };
            var voting = Scene.Add<VotingUI>("Voting", null, false);
            var list = Scene.Part<ListUI>(voting, "_scrollView");
            // The row prefab needs the parts the panel fills in, plus an Image beside the Button
            // whose colour the assertions read through ItemButton.image.
            var row = Scene.Add<VoitingItemUI>("Row", null, false);
            Scene.Part<Text>(row, "CountText");
            Scene.Part<Text>(row, "CurrentText");
            Scene.Part<Image>(row, "LogoImage");
            row.ItemButton = row.gameObject.AddComponent<Button>();
            row.gameObject.AddComponent<Image>();
            Scene.Set(voting, "_listItemPrefab", row);
            var refresh = Scene.ButtonPart(voting, "_updateVoitingButton");

            using (var server = new LoopbackServer())
            {
                server.ConnectLoginClient();
                voting.SetActive(true);
                voting.InitVotingPanel();

                var rows = list.GetComponentsInChildren<VoitingItemUI>();
                // Rows come out by descending count, not in list order.
                Assert.Equal(new[] { "Больше кораблей", "Больше рынков", "Больше дронов" }, rows.Select(r => r.CurrentText.text));
                Assert.Equal(new[] { "2", "1", "0" }, rows.Select(r => r.CountText.text));
                Assert.Equal("FastIcon/Hangar", rows[0].LogoImage.sprite.Path);
                // The top row takes the select colour, the pilot's own vote takes the icon-select
                // colour, and the rest stay white.
                Assert.Equal(ColorHelper.SelectObjectColor, rows[0].ItemButton.image.color);
                Assert.Equal(ColorHelper.FastIconSelectColor_icon, rows[1].ItemButton.image.color);
                Assert.Equal(Color.white, rows[2].ItemButton.image.color);
                Assert.True(refresh.gameObject.activeSelf);

                rows[1].ItemButton.onClick.Invoke();
                rows[2].ItemButton.onClick.Invoke();

                // Next returns the first FeedBack the server received, so clicking the pilot's own
                // row sent none, and the other click sent its title with the prefix, JSON-quoted.
                Assert.Equal("\"#VOTE#Больше дронов\"", server.Next(CommandEnum.FeedBack));

                // Refreshing hides its button and asks for the list with the bare prefix.
                voting.UpdateVotingButtonClick();

                Assert.False(refresh.gameObject.activeSelf);
                Assert.Equal("\"#VOTE#\"", server.Next(CommandEnum.FeedBack));

                MainDataModel.VotingList = new List<Feedback> { Vote("Больше дронов", "Skills", "pilot") };
                // NeedUpdate makes the next frame redraw from the current VotingList, which also
                // brings the refresh button back.
                voting.NeedUpdate = true;
                Scene.Frames(1);

                rows = list.GetComponentsInChildren<VoitingItemUI>();
                Assert.Equal("Больше дронов", Assert.Single(rows).CurrentText.text);
                Assert.Equal(ColorHelper.FastIconSelectColor_icon, rows[0].ItemButton.image.color);
                Assert.True(refresh.gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheStartAsksForTheVoteListOnLoginAndShowsEachListThatArrives()
        {
            using (var login = new LoopbackServer())
            {
                // The login gets an empty character list, and the bare vote request gets two
                // votes, of which only the pilot's counts.
                login.Answer(CommandEnum.Login, CommandEnum.CharSelection, new Character[0]);
                login.Answer(CommandEnum.FeedBack, CommandEnum.FeedBack, new[] { Vote("Больше рынков", "Market", "BOT"), Vote("Больше рынков", "Market", "pilot") });
                var voting = Example.GameScene.Build(login.Address, "127.0.0.1:1", "pilot", 0).GetComponentsInChildren<VotingUI>(true)[0];

                var rows = Rows(voting, 1);
                Assert.Equal("\"#VOTE#\"", login.Next(CommandEnum.FeedBack));
                Assert.True(voting.gameObject.activeSelf);
                Assert.Equal(new[] { "1", "Больше рынков" }, new[] { rows[0].CountText.text, rows[0].CurrentText.text });
                Assert.Equal(ColorHelper.FastIconSelectColor_icon, rows[0].ItemButton.image.color);

                // An unrequested FeedBack push replaces the list, and the panel redraws to two
                // rows.
                login.Send(CommandEnum.FeedBack, Newtonsoft.Json.JsonConvert.SerializeObject(new[] { Vote("Больше рынков", "Market", "a"), Vote("Больше дронов", "Skills", "b") }));

                Assert.Equal(new[] { "Больше рынков", "Больше дронов" }, Rows(voting, 2).Select(r => r.CurrentText.text));
                MainObjectScript.Exit();
            }
        }

        /// <summary>
        /// The rows, once the frames have drawn that many.
        /// </summary>
        private static VoitingItemUI[] Rows(VotingUI voting, int count)
        {
            // Runs frames until the count matches exactly, then reads the rows again.
            Scene.Until(() => voting.GetComponentsInChildren<VoitingItemUI>().Length == count);
            return voting.GetComponentsInChildren<VoitingItemUI>();
        }
    }
}
