/*
 * Checks that the first launch writes a default save, that BuyWeapon refuses a price above the
 * gold held without charging, that a fresh Launch reads the stored state into a new SaveManager,
 * and that ResetSave removes the key.
 */
using UnityEngine;
using Xunit;

public class SaveTests : Play
{
    [Fact]
    public void FirstStartWritesDefaultsThatANewStartReadsBackAndGoldMustCoverAWeapon()
    {
        Assert.True(PlayerPrefs.HasKey("save"));
        SaveManager first = SaveManager.Instance;
        Assert.True(first.isLevelUnlocked(0) && first.isWeaponOwned(0) && !first.isWeaponOwned(2));
        first.state.gold = 50;
        first.UnlockLevel(3);

        Assert.False(first.BuyWeapon(2, 80));
        Assert.Equal(50, Save.gold);
        Assert.True(first.BuyWeapon(2, 50));

        Launch();
        Assert.NotSame(first, SaveManager.Instance);
        // Gold reads 0 after launch because the accepted 50-gold purchase spent all 50.
        Assert.Equal(0, Save.gold);
        Assert.True(SaveManager.Instance.isWeaponOwned(2) && SaveManager.Instance.isLevelUnlocked(3));
        Assert.Equal(1f, Save.musicLevel);

        SaveManager.Instance.ResetSave();
        Assert.False(PlayerPrefs.HasKey("save"));
    }
}
