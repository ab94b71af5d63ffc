// Issue 9, the world: travel, auto-move, places, dimensions, the map, the rank-unlock showcase.
using System.Linq;
using SimpleJSON_Ex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class WorldTests
    {
        static data_place_element Place(string name) { return data.ins.place.dic[name]; }

        // the map marker of a place, as its button calls it
        static void ClickMarker(GameHost g, string place) { g.Call("map/parent_place/" + place, "map_place.OnClick"); }

        static void Yes(GameHost g) { g.Call("ui/warning", "ui_warning.Click_Yes"); }

        // a game saved with the ship at a place (and more save keys, as "key": value pairs)
        static GameHost At(string place, string more = "")
        {
            var p = data_place_element_position(place);
            return new GameHost(h => PlayerPrefs.SetString("player_data", "{\"version\":1.301," + more +
                "\"ship\":{\"base\":{\"position\":{\"x\":" + p.x + ",\"y\":" + p.y + "},\"place\":\"" + place + "\"}}}"));
        }
        static Vector2 data_place_element_position(string place)
        {
            return Resources.Load<data_place_element>("SO/place/" + place).position;
        }

        [Fact]
        public void TheShipSailsToAPlaceOnTheMapAndArrives()
        {
            using (var g = new GameHost())
            {
                ClickMarker(g, "place_field_000");
                Assert.True(player.ins.ship.moving);
                g.Run(1.5f);
                Assert.StartsWith("Sailing..(00:0", g.Text("ui/top_place/text_timeLeft"));
                g.Run(10);
                Assert.Equal(Place("place_field_000"), player.ins.ship.place_now);
                Assert.Equal("place_field_000", JSONNode.Parse(GameHost.Pref("player_data"))["ship"]["base"]["place"].Value);
                g.NoErrors();
            }
        }
    
        [Fact]
        public void PortalsAreFreeBetweenFreePlacesPaidWithManaOrPotionsAndTheFarmsHasACooldown()
        {
            using (var g = At("place_field_000"))
            {
                ClickMarker(g, "place_harbor_000");                     // both free portals: no warning, no mana
                g.Run(8);
                Assert.Equal(Place("place_harbor_000"), player.ins.ship.place_now);
                Assert.Equal(100, (double)player.ins.currency.mana.num);

                // portal mode: 23 mana for 22.4 units; with no mana one potion (30 mana) covers it
                player.ins.currency.mana.Use(100);
                player.ins.currency.potion.Use(10);
                g.Call("ui/map", "ui_map.Click_Portal");
                ClickMarker(g, "place_field_001");
                Assert.Equal("Open a portal for 23 mana?", g.Text("ui/warning/text_info"));
                Yes(g);
                Assert.Equal("Not enough potions.", g.Text("ui/alert/myText"));
                player.ins.currency.potion.Add(1);
                ClickMarker(g, "place_field_001");                       // SmartMove: paid, so it sails
                Assert.True(player.ins.ship.moving);
                g.Call("ui/map", "ui_map.Click_Portal");
                ClickMarker(g, "place_field_001");
                Yes(g);
                Assert.Equal(0, (double)player.ins.currency.potion.num);
                g.Run(8);
                Assert.Equal(Place("place_field_001"), player.ins.ship.place_now);
                Assert.InRange((double)player.ins.currency.mana.num, 7, 10);

                // the farm portal, then its cooldown; SmartMove takes it while it is ready
                g.Call("ui/map", "ui_map.Click_Portal_Farm");
                Yes(g);
                g.Run(8);
                Assert.Equal(Place("place_farm_000"), player.ins.ship.place_now);
                ClickMarker(g, "place_field_001");
                g.Call("ui/map", "ui_map.Click_Portal_Farm");
                Assert.Equal("Still recharging.", g.Text("ui/alert/myText"));
                g.Run(10);
                ClickMarker(g, "place_farm_000");
                Assert.Equal("Use the farm portal?", g.Text("ui/warning/text_info"));
                g.NoErrors();
            }
        }
    }
}
