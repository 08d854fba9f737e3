/*
 * Checks Health's damage, healing, God mode and single death event, and that OnDie reaches runtime
 * listeners only when a persistent listener was added in the scene build.
 */
using UnityEngine;
using Xunit;

public class HealthTests : GameTest
{
    [Fact]
    public void Damage_heal_God_and_OnDie_once()
    {
        Health health = null;
        int deaths = 0;
        Load(() =>
        {
            health = Scenes.Make("Body", 0, 0).AddComponent<Health>();
            Scenes.Set(health, "maxhealth", 3f);
            health.OnDie.AddPersistentListener(health, nameof(Health.Alive));
        });
        health.OnDie.AddListener(() => deaths++);
        int hits = 0;
        health.OnGetAttack.AddListener(() => hits++);
        Assert.Equal(3, health.CurrentHealth);
        // Dodelta returns the new health: 3-2 gives 1, then +1 gives 2, and with God on a -5
        // leaves it at 2.
        Assert.Equal(1, health.Dodelta(-2));
        Assert.Equal(2, health.Dodelta(1));
        health.God = true;
        Assert.Equal(2, health.Dodelta(-5));
        health.God = false;
        health.Dodelta(-5);
        health.Dodelta(-1);
        // The -5 kills, and the later -1 does not raise OnDie again; four of the five calls raised
        // OnGetAttack.
        Assert.Equal(1, deaths);
        Assert.Equal(4, hits);
        Assert.True(health.Die());
    }

    [Fact]
    public void OnDie_needs_an_inspector_listener()
    {
        Health health = null;
        Load(() => health = Scenes.Make("Body", 0, 0).AddComponent<Health>());
        int deaths = 0;
        health.OnDie.AddListener(() => deaths++);
        health.Dodelta(-5);
        // With no persistent listener, OnDie raises nothing, not even the runtime listener.
        Assert.Equal(0, deaths);
    }
}
