/*
 * Builds an about-version window in code, wires its title, scroll list, four tab labels and record
 * prefab into the view's private fields, and checks what InitAboutPanel and TabButtonClick render.
 * The test expects the panel to open on the last of the four versions. Each tab switch should then
 * rebuild the list from that version's records, with both icon images set on every record.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace GameClient.Tests
{
    [Collection("Engine")]
    public class AboutVersionUITests
    {
        [Fact]
        public void OpensOnTheNewestVersionAndEachTabShowsItsRecordsWithIcons()
        {
            // Reset first so that state left by earlier tests in the shared "Engine" collection
            // does not leak into this scene.
            EngineLoop.Reset();
            var window = Scene.Object("AboutVersionView", null, false);
            var view = window.AddComponent<AboutVersionUI>();
            var title = Scene.Add<Text>("Title", window.transform);
            var list = Scene.Add<ListUI>("ScrollView", window.transform);
            var tabTexts = Enumerable.Range(0, 4).Select(i => Scene.Add<Text>("Tab" + i, window.transform)).ToList();
            // The record prefab is created inactive and outside the window, and the list is
            // expected to hold copies of it. That is why records are read back from the list
            // rather than from this row.
            var row = Scene.Add<RatingItemUI>("Record", null, false);
            row.AvatarImage = Scene.Add<Image>("TypeIcon", row.transform);
            row.FractionLogoImage = Scene.Add<Image>("Icon", row.transform);
            row.RatingText = Scene.Add<Text>("Text", row.transform);
            Scene.Set(view, "_titleText", title);
            Scene.Set(view, "_scrollView", list);
            Scene.Set(view, "_listItemPrefab", row);
            Scene.Set(view, "_tabButtonTextList", tabTexts);
            window.SetActive(true);

            view.InitAboutPanel();

            // Tab labels follow version order, so index 3 is the newest and is the one the title
            // names after init.
            Assert.Equal(new[] { "0.2.15", "0.2.15.1", "0.3.0", "0.3.1" }, tabTexts.Select(t => t.text));
            Assert.Equal("Новое в версии 0.3.1", title.text);
            var records = list.GetComponentsInChildren<RatingItemUI>();
            // The newest version has five records, and both icon slots are checked on the last
            // one, index 4, and on the first.
            Assert.Equal(5, records.Length);
            Assert.Equal("Серверный фикс критичный.", records[4].RatingText.text);
            Assert.Equal("OtherIcon/Repair", records[4].AvatarImage.sprite.Path);
            Assert.Equal("FastIcon/Equipment", records[4].FractionLogoImage.sprite.Path);
            Assert.Equal("OtherIcon/ToTopLevel", records[0].AvatarImage.sprite.Path);
            Assert.Equal("Equipment/LightLaserDrone", records[0].FractionLogoImage.sprite.Path);

            // Index 1 is the second tab label, so the title switches to that version and the list
            // is rebuilt with its three records.
            view.TabButtonClick(1);

            Assert.Equal("Новое в версии 0.2.15.1", title.text);
            records = list.GetComponentsInChildren<RatingItemUI>();
            Assert.Equal(new[] { "Plus", "Repair", "Repair" }, records.Select(r => r.AvatarImage.sprite.name));
            Assert.Equal("Equipment/Sensor", records[0].FractionLogoImage.sprite.Path);
            Assert.Equal("Чистка объектов после прыжков.", records[2].RatingText.text);
        }
    }
}
