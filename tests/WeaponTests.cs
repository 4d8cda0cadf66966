using System;
using System.Collections.Generic;
using Xunit;

namespace WeaponStatsViewer.Tests
{
    public class WeaponTests
    {
        static readonly Dictionary<String, float> AccuracyMods = new Dictionary<String, float>
        {
            { "RECOIL_MODIFIER_MIN", 0.5f },
            { "RECOIL_MODIFIER_MAX", 1.0f },
            { "BLIND_FIRE_MODIFIER_MIN", 1.5f },
            { "BLIND_FIRE_MODIFIER_MAX", 2.0f },
            { "RECOIL_CROUCHED_MODIFIER", 0.8f },
            { "RECENTLY_DAMAGED_MODIFIER", 0.5f }
        };

        static WeaponSettings SinglePlayer()
        {
            return new WeaponSettings(0, false, false, false, false, false, false, 100, 190);
        }

        static Weapon Make(String name, WeaponSettings settings, Dictionary<String, float> stats)
        {
            Dictionary<String, Dictionary<String, float>> weapons = new Dictionary<String, Dictionary<String, float>>();
            weapons.Add(name, stats);
            return new Weapon(name, weapons, AccuracyMods, settings);
        }

        static Dictionary<String, float> Falloff(float damage, float minDamageModifier)
        {
            return new Dictionary<String, float>
            {
                { "Damage", damage }, { "DamageModifier", 1.0f }, { "MinDamageModifier", minDamageModifier },
                { "StartFalloffRange", 25 }, { "EndFalloffRange", 80 }, { "MaxRange", 120 }
            };
        }

        [Fact]
        public void DamageFallsOffToMinDamageAtEndFalloffRangeAndIsZeroPastMaxRange()
        {
            Weapon weapon = Make("WEAPON_RIFLE", SinglePlayer(), Falloff(30, 0.5f));

            Assert.Equal(30f, weapon.GetDamage(25), 3);
            Assert.Equal(22.5f, weapon.GetDamage(52.5f), 3);
            Assert.Equal(15f, weapon.GetDamage(100), 3);
            Assert.Equal(0f, weapon.GetDamage(121), 3);
        }

        [Fact]
        public void MultiplayerDamageFloorIsTakenFromTheScaledDamage()
        {
            WeaponSettings settings = SinglePlayer();
            settings.IsMultiplayer = true;
            Weapon weapon = Make("WEAPON_RIFLE", settings, Falloff(30, 0.8f));

            Assert.Equal(21.6f, weapon.GetDamage(10), 3);
            Assert.Equal(21.6f * 0.8f, weapon.GetDamage(100), 3);
        }

        [Fact]
        public void HashReadsEveryUtf8Byte()
        {
            Assert.NotEqual(Hash.ComputeUint("\u00e9"), Hash.ComputeUint("\u00e8"));
            // The first commit's value for an ASCII name, which the loader also prints.
            Assert.Equal(453432689u, Hash.ComputeUint("WEAPON_PISTOL"));
        }
    }
}
