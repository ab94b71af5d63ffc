// Issue 2, the first commit's utilities: date rounding, random picks, enum values, the e-mail check, the pool.
using System;
using System.Collections.Generic;
using System.Linq;
using Ex;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Checks the shared utilities with plain values where it can: DateTime rounding to a step,
    /// random picks, shuffles and letters, and enum listing. The e-mail window and the sonar's pool
    /// of cells need a booted GameHost and are driven through its clicks, calls and path lookups.
    /// </summary>
    public class UtilTests
    {
        [Fact]
        public void DatesRoundUpDownAndToTheNearestStep()
        {
            var step = TimeSpan.FromMinutes(15);
            var t = new DateTime(2020, 1, 1, 10, 7, 0, DateTimeKind.Utc);
            // With a 15-minute step 10:07 rounds up to 10:15 and down to 10:00.
            Assert.Equal(new DateTime(2020, 1, 1, 10, 15, 0), t.RoundUp(step));
            Assert.Equal(new DateTime(2020, 1, 1, 10, 0, 0), t.RoundDown(step));
            // To the nearest, 10:07 is 7 minutes past and goes to 10:00, while 10:08 is 8 minutes
            // past and goes to 10:15.
            Assert.Equal(new DateTime(2020, 1, 1, 10, 0, 0), t.RoundToNearest(step));
            Assert.Equal(new DateTime(2020, 1, 1, 10, 15, 0), t.AddMinutes(1).RoundToNearest(step));
            // DateTime equality compares ticks only and ignores Kind, so the Utc kept by RoundUp
            // is checked on its own.
            Assert.Equal(DateTimeKind.Utc, t.RoundUp(step).Kind);
            var exact = new DateTime(2020, 1, 1, 10, 30, 0);
            // A time already on the step stays where it is rather than moving up to the next one.
            Assert.Equal(exact, exact.RoundUp(step));
        }

        [Fact]
        public void RandomPicksShufflesAndLetters()
        {
            var list = Enumerable.Range(0, 10).ToList();
            for (int i = 0; i < 20; i++)
            {
                var pick = list.Pick(4);
                Assert.Equal(4, pick.Distinct().Count());
                Assert.All(pick, x => Assert.Contains(x, list));
                // Asking for 12 of 10 gives all 10 and no more, and a shuffle keeps every element;
                // both sort back to the list.
                Assert.Equal(list, list.Pick(12).OrderBy(x => x));
                Assert.Equal(list, list.Shuffle().OrderBy(x => x));
                Assert.True(char.IsLetter(RandomTools.AtoZ()));
            }
            Assert.Equal(Enumerable.Range(0, 10), list);   // the source keeps its order
            // At least one of 20 shuffles must differ from the list; with 10 elements all 20
            // matching by chance is out of reach.
            Assert.Contains(Enumerable.Range(0, 20), _ => !list.Shuffle().SequenceEqual(list));
        }

        [Fact]
        public void EnumValuesAreListedInOrder()
        {
            // Values come in declaration order, normal before portal.
            Assert.Equal(new[] { map.State.normal, map.State.portal }, EnumUtil.GetValues<map.State>());
        }

        [Fact]
        public void TheEmailWindowTakesAGoodAddressOnly()
        {
            using (var g = new GameHost())
            {
                const string win = "ui/window/paymentwall_email";
                bool submitted = false;
                g.Find(win).SetActive(true);
                g.Get<ui_win_shopEmail>(win).onSubmitAction = () => submitted = true;

                // A doubled @ is refused: an alert shows, the window stays open and no address is
                // stored.
                g.Get<InputField>(win + "/inputfield_email").text = "fisher@@example";
                g.Call(win, "ui_win_shopEmail.Submit");
                Assert.Equal("That e-mail address looks wrong.", g.Text("ui/alert/myText"));
                Assert.True(g.Active(win));
                Assert.Null(player.ins.loadEmail());

                // A valid address closes the window, runs onSubmitAction and is stored where
                // loadEmail reads it.
                g.Get<InputField>(win + "/inputfield_email").text = "fisher.one@example.com";
                g.Call(win, "ui_win_shopEmail.Submit");
                Assert.False(g.Active(win));
                Assert.True(submitted);
                Assert.Equal("fisher.one@example.com", player.ins.loadEmail());
                g.NoErrors();
            }
        }

        [Fact]
        public void SonarCellsArePooledUsedAgainAndPutAway()
        {
            using (var g = new GameHost())
            {
                const string sonar = "ui/center/sonar", cellPath = sonar + "/prefab_cell(Clone)";
                g.Click("ui/button_start");
                g.Click("ui/side/sonar/button");
                g.Run(5);   // a pulse: the spot beside the harbour is in sight
                // The clone path finds the pooled cell; keeping this reference lets the test see
                // later that the same object comes back.
                var cell = g.Get<ui_center_sonar_cell>(cellPath);
                Assert.True(cell.gameObject.activeSelf);
                Assert.Equal(player.ins.hidden.elements[0], cell.Data);

                g.Call("map/parent_place/place_farm_000", "map_place.OnClick");   // sail out of sight
                g.Run(30);
                // Out of sight the cell is put away by deactivating it, not destroyed.
                Assert.False(cell.gameObject.activeSelf);

                g.Call("map/parent_place/place_harbor_000", "map_place.OnClick");
                g.Run(30);
                Assert.True(cell.gameObject.activeSelf);   // the same cell, taken from the pool again
                Assert.Equal(player.ins.hidden.elements[0], cell.Data);
                // The true argument counts inactive cells too, and only one of them carries data,
                // so no second cell was made for the same spot.
                Assert.Single(g.Find(sonar).GetComponentsInChildren<ui_center_sonar_cell>(true), c => c.Data != null);
                g.NoErrors();
            }
        }
    }
}
