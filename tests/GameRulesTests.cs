using StandIn;
using UnityEngine;
using UnityStandardAssets._2D;
using Xunit;

public class GameRulesTests
{
    public GameRulesTests() { TestGame.NewDevice(); }

    [Fact]
    public void PoolRunsOutThenTakesBackWhatIsDespawned()
    {
        // The start fills the map with every crate the pool holds.
        var pools = PoolManager.Instance;
        Assert.Null(pools.Spawn("Crate", Vector3.one, Quaternion.identity));

        var crate = pools.activeCratesList[0].gameObject;
        pools.Despawn(crate);
        Assert.False(crate.activeSelf);
        Assert.DoesNotContain(pools.activeCratesList, t => t == crate.transform);

        Assert.Same(crate, pools.Spawn("Crate", new Vector3(4, 5, 0), Quaternion.identity));
        Assert.Equal(new Vector3(4, 5, 0), crate.transform.position);
        Assert.Contains(pools.activeCratesList, t => t == crate.transform);
        Assert.Null(pools.Spawn("Crate", Vector3.one, Quaternion.identity));
    }

    [Fact]
    public void DeadFighterComesBackIntoPlayHealed()
    {
        // Pre-warmed clones are reset by the enable that spawns them.
        var fighter = GameManager.Instance.humans[0];
        Assert.True(fighter.health > 0);
        var place = fighter.transform.position;
        fighter.Die();
        Assert.True(fighter.isDead);

        Engine.Run(1f);

        Assert.True(fighter.gameObject.activeSelf);
        Assert.False(fighter.isDead);
        Assert.Equal(fighter.maxHealth, fighter.health);
        Assert.NotEqual(place, fighter.transform.position);
    }

    [Fact]
    public void CameraSnapsToItsTargetOrEasesAfterItWithDamping()
    {
        // A camera of its own: the game's camera is retargeted by GameManager.
        var camera = new GameObject("Camera").AddComponent<Follow2DCamera>();
        camera.transform.position = new Vector3(0, 0, -10);
        var target = new GameObject("Target").transform;
        camera.target = target;
        target.position = new Vector3(5, 3, 0);
        Engine.Step();
        Assert.Equal(new Vector3(5, 3, -10), camera.transform.position);

        camera.damping = 0.5f;
        target.position = new Vector3(15, 3, 0);
        Engine.Step();
        Assert.InRange(camera.transform.position.x, 5.01f, 14f);
        Engine.Run(4f);
        Assert.Equal(15f, camera.transform.position.x, 1);
        Assert.Equal(-10f, camera.transform.position.z);
    }

    [Fact]
    public void EncodedRemoteConfigLeavesTheCodesChristmasWindow()
    {
        var game = GameManager.Instance;
        Assert.Equal(game.RemoteConfig.defaultSettings, GameManager.RemoteConfigManager.EncryptedString);
        Assert.Null(GameManager.RemoteConfigManager.gameConfigData);
        // The code's own window (21.11.2018 - 7.1.2019) is long past.
        Assert.Equal(GameManager.GameEvent.None, game.activeGameEvent);
    }
}
