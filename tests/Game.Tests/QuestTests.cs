// Issue 9, quests and tutorials: quests by their conditions, tasks, rewards, follow-ups, journals, encounters,
// group rewards; the tutorial window and rank-reached tutorials.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.WorldTests;

namespace Game.Tests
{
    public class QuestTests
    {
        /// <summary>
        /// Looks a quest up by name in the data table that holds its current status.
        /// </summary>
        static data_quest_element Quest(string name) { return data.ins.quest.Get_Quest_Element(name); }

        // the quest window's cell of a quest, whose button claims the reward
        static ui_win_rewards_quest_cell Cell(GameHost g, string quest)
        {
            // Turning the quest page off and then on makes it rebuild its cells, so the cell
            // reflects the current quest status.
            g.Find("ui/tab_bottom/parent_page/win_quest").SetActive(false);                    // the bottom tab's quest page, opened anew
            g.Find("ui/tab_bottom/parent_page/win_quest").SetActive(true);
            // First throws when no cell on the page shows the quest.
            return g.Find("ui/tab_bottom/parent_page/win_quest").GetComponentsInChildren<ui_win_rewards_quest_cell>().First(c => c.Data == Quest(quest));
        }

        static void Sail(GameHost g, string place)
        {
            // The ship is sent off by clicking the map marker, and the test waits up to 30 s of
            // game time for it to arrive.
            ClickMarker(g, place);
            Assert.True(g.RunUntil(() => player.ins.ship.place_now == Place(place), 30));
        }

        [Fact]
        public void QuestsAppearOnRankAndArrivalCountTheirTasksAndPayAtTheRewardPlace()
        {
            using (var g = At("place_field_001"))
            {
                // The rank-1 quest begins as Doing and completes after two successful catches are
                // recorded.
                g.Call("player/character", "player_character.Add_Rank");       // rank 1 brings its quest
                var rank = Quest("quest_sub_rank_001");
                Assert.Equal(data_quest_element.Status.Doing, rank.currentStatus);
                player.ins.record.Add_num("record_fish_success");
                player.ins.record.Add_num("record_fish_success");
                Assert.Equal(data_quest_element.Status.Completed, rank.currentStatus);

                // The isle quest is only given when the ship arrives at place_special_003, and its
                // marker then appears on place_special_000.
                Sail(g, "place_special_003");                                   // arriving brings the isle's quest
                var isle = Quest("quest_sub_isle_000");
                Assert.Equal(data_quest_element.Status.Doing, isle.currentStatus);
                Assert.True(g.Active("map/parent_place/place_special_000/img_quest"));
                // Reaching place_special_000 counts the task, but the reward button stays locked
                // away from the harbor.
                Sail(g, "place_special_000");
                Assert.Equal(1, player.ins.quest.Get_task_num(isle));
                Assert.False(Cell(g, "quest_sub_isle_000").button_reward.interactable);   // paid at the harbor only
                Sail(g, "place_harbor_000");
                var cell = Cell(g, "quest_sub_isle_000");
                Assert.True(cell.button_reward.interactable);
                // Claiming pays 5 gems and marks the quest Done; its follow-up has no task, so it
                // completes at once and brings up its tutorial.
                cell.Click_Reward();
                g.Run(1);
                Assert.Equal(5, (double)player.ins.currency.gem.num);
                Assert.Equal(data_quest_element.Status.Done, isle.currentStatus);
                Assert.Equal(data_quest_element.Status.Completed, Quest("quest_sub_isle_001").currentStatus);   // its follow-up (no task)
                Assert.Equal("The Wheel", g.Text("ui/popup/tutorial/text_title"));                         // and its tutorial
                g.NoErrors();
            }
        }
    
        [Fact]
        public void AJournalReadsByPagesEncountersComeBackAndAGroupsRewardOverflowsToMail()
        {
            // The save has sub_isle_000 done, its follow-up in progress, rank 3 and gold 200 below
            // the 1e6 cap.
            using (var g = At("place_harbor_000", "'quest':{'done':['sub_isle_000'],'doing':{'sub_isle_001':0}}," +
                "'currency':{'cur_gold':999800},'character':{'base':{'rank':3}},"))
            {
                Cell(g, "quest_sub_isle_001").Click_Reward();                  // +20 gold; its follow-up is a journal, read at once
                g.Run(1);
                Assert.Equal(data_quest_element.Status.Done, Quest("quest_journal_000").currentStatus);
                Assert.Equal("Old Logbook", g.Text("ui/popup/journal/text_title"));
                Assert.Equal("Day one: calm seas.", g.Text("ui/popup/journal/text_contents"));
                Assert.False(g.Get<Button>("ui/popup/journal/prev").interactable);
                // The journal has two pages: prev is disabled on the first and next on the last.
                g.Call("ui/popup/journal", "ui_popup_journal.Next");
                Assert.Equal("Day two: a shadow below.", g.Text("ui/popup/journal/text_contents"));
                Assert.False(g.Get<Button>("ui/popup/journal/next").interactable);

                var bottle = Quest("quest_encount_000");                      // from rank 3, one at a time, never kept as done
                // The encounter quest is completed as soon as it is given; claiming it returns it
                // to Hidden, so it can be given again.
                player.ins.quest.Add_Encount_Quest();
                Assert.Equal(data_quest_element.Status.Completed, bottle.currentStatus);
                Cell(g, "quest_encount_000").Click_Reward();                   // +10 gold
                Assert.Equal(data_quest_element.Status.Hidden, bottle.currentStatus);
                player.ins.quest.Add_Encount_Quest();
                Assert.Equal(data_quest_element.Status.Completed, bottle.currentStatus);

                // The group's single quest is done and claimed, which unlocks the group reward
                // button.
                player.ins.quest.Add_Quest(Quest("quest_main_000"));         // the group's one quest: 3 sardines, +100 gold
                player.ins.quest.Add_Task("fish_nor_000", 3);
                Cell(g, "quest_main_000").Click_Reward();
                g.Run(1);
                Assert.True(g.Get<ui_button>("ui/tab_bottom/parent_page/win_quest/Panel_group/button_group").interactable);
                g.Call("ui/tab_bottom/parent_page/win_quest", "ui_win_rewards_quest.Click_Group_Reward");
                // 999800 + 20 + 10 + 100 = 999930; the group reward of 100 takes gold to the cap
                // of 1e6, and the 30 over is sent to one mail.
                Assert.Equal(1e6, (double)player.ins.currency.gold.num);
                Assert.Equal(30, (double)player.ins.mail.list.Single().reward.num);
                Assert.Equal(data_quest_group_element.Status.Done, data.ins.quest.Get_Quest_Group_Element("questgroup_000", true).currentStatus);
                g.NoErrors();
            }
        }
    
        [Fact]
        public void TheTutorialWindowListsItsGroupsAndTheRanksTutorialsShowAsPages()
        {
            // A fresh host with no save, so rank 0 sets which tutorials are listed.
            using (var g = new GameHost())
            {
                g.Click("ui/button_setting");
                g.Click("ui/window/win_setting/button_tutorial");
                var groups = g.Find("ui/window/win_tutorial").GetComponentsInChildren<ui_win_tutorial_group>();
                Assert.Equal(new[] { "Basics", "Places" }, groups.Select(x => x.text_title.text));
                // The cells are checked in display order; places[1] is tutorial_special_000, which
                // opens The Wheel.
                var places = groups[1].GetComponentsInChildren<ui_win_tutorial_cell>();   // by order; the moles' from rank 1
                Assert.Equal(new[] { "tutorial_parallel", "tutorial_special_000", "tutorial_special_002", "tutorial_special_003", "tutorial_special_alchemy" },
                    places.Select(c => c.Data.name));
                Engine.Click(places[1].gameObject);
                g.Run(0.5f);
                Assert.Equal("The Wheel", g.Text("ui/popup/tutorial/text_title"));
                g.Click("ui/popup/tutorial");
                g.Run(0.5f);
                Assert.False(g.Active("ui/popup/tutorial"));

                g.Call("player/character", "player_character.Add_Rank");       // rank 1: its two tutorials, page by page
                g.Run(0.5f);
                // A rank popup may come before the tutorials, and it is closed when shown.
                if (g.Active("ui/popup/rank")) g.Click("ui/popup/rank");
                g.Run(0.5f);
                Assert.Equal("Skin Ranks", g.Text("ui/popup/tutorial/text_title"));
                // Each click moves to the next tutorial page, and after the last one the popup
                // closes.
                g.Click("ui/popup/tutorial");
                Assert.Equal("Mole Game", g.Text("ui/popup/tutorial/text_title"));
                g.Click("ui/popup/tutorial");
                g.Run(0.5f);
                Assert.False(g.Active("ui/popup/tutorial"));
                g.NoErrors();
            }
        }
    }
}
