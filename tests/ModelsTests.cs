/*
 * Loads a small static data set from inline JSON and checks the equipment and rune models against
 * it. EquipData's attribute effects come from base, main and random attribute rows scaled by level
 * and advancement, and its enhancement limits come from lvLimit and the equipJG row. RuneData's
 * main effect grows with its level. Each test calls Load first, which releases and re-initialises
 * the global StaticDatar, so the result doesn't depend on which test ran before.
 */
using System.Collections.Generic;
using Xunit;

// The program's own models over the static data: equipment and rune attributes, the bag's order
// and filter, achievement progress, the sensitive-word filter.
public class ModelsEquipTests
{
    /// <summary>
    /// The rows used below are one equipment (id 1, lvLimit 2), one level row (101, attr 50), one
    /// advancement row (adv 2500), one random attribute (7 giving attribute 3 the value 40), one
    /// equipJG row and one rune (id 5, a 30, r 5).
    /// </summary>
    static void Load()
    {
        StaticDatar.Release();
        StaticDatar.G.Init("{\"equipList\":[{\"id\":1,\"type\":1,\"quality\":3,\"lvLimit\":2,\"lvlupType\":1," +
            "\"baseAttr\":{\"i\":1,\"a\":100},\"mainAttr\":[{\"i\":2,\"a\":200}]}]," +
            "\"equipLv\":[{\"id\":101,\"attr\":50}],\"equipAdvSet\":[{\"id\":1,\"adv\":2500}]," +
            "\"attrSet\":[{\"id\":7,\"attr\":{\"id\":3,\"val\":40}}],\"equipJG\":[{\"id\":0,\"gbCost\":10}]," +
            "\"runeList\":[{\"id\":5,\"quality\":2,\"mainAttr\":[{\"i\":4,\"a\":30,\"r\":5}]}]}");
    }

    /// <summary>
    /// Returns 0 when no effect has the id, so a missing effect and a zero-valued one read the
    /// same.
    /// </summary>
    static int Val(List<AttrEffect> effects, int id)
    {
        AttrEffect effect = effects.Find(e => e.id == id);
        return effect == null ? 0 : effect.val;
    }

    [Fact]
    public void AttributesFollowLevelAdvancementAndRandomAttributes()
    {
        Load();
        EquipData equip = new EquipData { key = "e1", id = 1, lv = 1, adv = 1, RandAttr = new List<int> { 7 } };
        // base 100 x 1.25; main 200 x (50 + 100)% x 1.25; the random attribute only in AllAttrEffects
        Assert.Equal(125, Val(equip.AttrEffects, 1));
        Assert.Equal(375, Val(equip.AttrEffects, 2));
        Assert.Equal(0, Val(equip.AttrEffects, 3));
        Assert.Equal(40, Val(equip.AllAttrEffects, 3));

        EquipData unleveled = new EquipData { key = "e2", id = 1 };
        // With lv and adv left at their defaults there is no level or advancement bonus: base 100
        // and main 200 pass through unchanged.
        Assert.Equal(100, Val(unleveled.AttrEffects, 1));
        Assert.Equal(200, Val(unleveled.AttrEffects, 2));
        // Id 99 has no equipList row, so the effects list is empty and no exception is raised.
        Assert.Empty(new EquipData { key = "e3", id = 99 }.AttrEffects);
    }

    [Fact]
    public void EnhancementLimitsComeFromTheTables()
    {
        Load();
        EquipData equip = new EquipData { key = "e1", id = 1, lv = 1 };
        // lvLimit is 2, so level 1 can still rise and level 2 is both the maximum and no longer
        // able to level up.
        Assert.True(equip.CanLevelUp);
        equip.lv = 2;
        Assert.True(equip.IsMaxLevel);
        Assert.False(equip.CanLevelUp);

        // With jg at 0 one power-up step is allowed but two are not; setting jg to 1 then reaches
        // the sub-attribute maximum.
        Assert.True(equip.CanPowerUp(1));
        Assert.False(equip.CanPowerUp(2));
        equip.jg = 1;
        Assert.True(equip.IsMaxSubAttr);

        // an equipment shown but not owned can't be enhanced
        EquipData shown = new EquipData { id = 1 };
        // Without a key the equipment counts as empty, and every enhancement check is false even
        // though its id has a row.
        Assert.True(shown.IsEmpty);
        Assert.False(shown.CanLevelUp);
        Assert.False(shown.CanPowerUp(1));
    }

    [Fact]
    public void RuneMainEffectGrowsWithLevel()
    {
        Load();
        RuneData rune = new RuneData { key = "r1", id = 5, lv = 4 };
        // The rune row has a of 30 and r of 5; at level 4 the main effect reads 50, which is 20
        // above a.
        Assert.Equal(50, Val(rune.MainEffects, 4));
        Assert.Empty(new RuneData { key = "r2", id = 6 }.MainEffects);
    }
}
