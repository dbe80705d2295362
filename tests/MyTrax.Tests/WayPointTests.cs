/*
 * Exercises the waypoint collections without the app. It covers saving and reloading favourites,
 * sorting by name and by distance from a centre, the geocache filter, and the stage list of a
 * multi-cache. Each test builds its own collection, so tests share only the files that Save
 * writes.
 */
using System.Linq;
using MyTrax.Model.WayPoint;
using Xunit;

namespace MyTrax.Tests
{
    public class WayPointTests
    {
        /// <summary>
        /// Position.Set takes longitude first, then latitude.
        /// </summary>
        static MapWaypoint At(string name, double lon, double lat)
        {
            MapWaypoint wp = new MapWaypoint { Name = name };
            wp.Position.Set(lon, lat);
            return wp;
        }

        [Fact]
        public void FavoritesAreSavedAndLoadedBack()
        {
            var favorites = new MapWaypoints();
            MapWaypoint home = At("Home", 11.5761, 48.1374);
            home.Comment = "key under the mat";
            favorites.Add(home);
            // A GeocacheWayPoint beside a plain one checks that loading restores each subclass and
            // its own fields.
            favorites.Add(new GeocacheWayPoint { Name = "GC12345", Code = "GC12345", Difficulty = 2.5 });
            Assert.True(favorites.Save("test_favorites.bin"));

            MapWaypoints loaded = MapWaypoints.Load("test_favorites.bin");
            // The loaded list keeps insertion order.
            Assert.Equal(new[] { "Home", "GC12345" }, loaded.Select(w => w.Name));
            Assert.Equal("key under the mat", loaded["Home"].Comment);
            // Find matches by name together with position.
            Assert.NotNull(loaded.Find("Home", home.Position));
            Assert.Equal(2.5, ((GeocacheWayPoint)loaded["GC12345"]).Difficulty);
        }

        [Fact]
        public void SortByNameAndByDistance()
        {
            var list = new MapWaypoints();
            list.CenterPosition.Set(10, 50);
            list.Add(At("b", 10.3, 50));
            list.Add(At("C", 10.1, 50));
            list.Add(At("a", 10.2, 50));
            var sort = new WayPointSort();

            // The setting reads as method;direction. Name order puts C after b, so the comparison
            // ignores case.
            sort.SetFromXmlAttribute("Name;ascend");
            list.ApplyWayPointSort(sort);
            Assert.Equal(new[] { "a", "b", "C" }, list.Select(w => w.Name));

            // All three lie on latitude 50, so distance from the centre at longitude 10 follows
            // longitude: C at 10.1, a at 10.2, b at 10.3.
            sort.SetFromXmlAttribute("Distance;ascend");
            list.ApplyWayPointSort(sort);
            Assert.Equal(new[] { "C", "a", "b" }, list.Select(w => w.Name));
        }

        [Fact]
        public void GeocacheFilterKeepsAndDropsTheRightCaches()
        {
            // Each rejected cache breaks exactly one condition: difficulty 4 above 3, the multi
            // type switched off, found while finds are hidden, or an owner other than the one set.
            // A lowercase owner setting still keeps the capitalised match, and a plain MapWaypoint
            // passes.
            var filter = new WayPointFilterGeocache { DifficultyTo = 3, CacheTypeMulti = false, HideMyFinds = true, Owner = "anna" };
            var easy = new GeocacheWayPoint { CacheType = GeocacheType.Traditional, Difficulty = 2, Terrain = 1.5, Owner = "Anna" };
            var hard = new GeocacheWayPoint { CacheType = GeocacheType.Traditional, Difficulty = 4, Terrain = 1.5, Owner = "Anna" };
            var multi = new GeocacheWayPoint { CacheType = GeocacheType.Multi, Difficulty = 2, Terrain = 1.5, Owner = "Anna" };
            var found = new GeocacheWayPoint { CacheType = GeocacheType.Traditional, Difficulty = 2, Terrain = 1.5, Owner = "Anna", Found = true };
            var other = new GeocacheWayPoint { CacheType = GeocacheType.Traditional, Difficulty = 2, Terrain = 1.5, Owner = "Bert" };

            Assert.False(filter.IsFilterOut(easy));
            Assert.False(filter.IsFilterOut(At("parking", 9, 50)));
            Assert.All(new[] { hard, multi, found, other }, gc => Assert.True(filter.IsFilterOut(gc)));
        }

        [Fact]
        public void StageListOfAMultiCacheIsSavedAndLoaded()
        {
            var multi = new GeocacheWayPoint { Name = "GC777", Code = "GC777", CacheType = GeocacheType.Multi };
            MapWaypoint stage = At("S1", 9.5, 50.3);
            multi.AdditionalWaypoints.Add(stage);
            var stages = new StageWaypointManager();
            // Clones give the manager its own copies of the cache and of each stage.
            stages.Add(multi.Clone());
            foreach (MapWaypoint additional in multi.AdditionalWaypoints)
            {
                stages.Add(additional.Clone());
            }
            // Save and Load take no path, so the second manager reads what the first wrote.
            Assert.True(stages.Save());

            var loaded = new StageWaypointManager();
            loaded.Load();
            Assert.Equal(new[] { "GC777", "S1" }, loaded.Select(w => w.Name));
            // The reloaded cache has its stage list back, not just the separate stage entry.
            Assert.Equal("S1", ((GeocacheWayPoint)loaded["GC777"]).AdditionalWaypoints[0].Name);
            Assert.NotNull(loaded.Find("S1", stage.Position));
        }
    }
}
