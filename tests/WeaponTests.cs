/*
 * Unit tests for the damage, accuracy, recoil and firing-pattern maths of Weapon, and for Hash,
 * with no form involved. Each Weapon is built from a one-entry name-to-stats table, a fixed
 * modifier table and a WeaponSettings value. Expected values are traced by hand from the given
 * stats, so each assert pins one formula: falloff between two ranges, the recoil floor under skill
 * and stance, or settle and reload time in a kill.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace WeaponStatsViewer.Tests
{
    public class WeaponTests
    {
        /// <summary>
        /// Modifier table shared by most tests. Tests that need one value to differ copy it and
        /// change that entry.
        /// </summary>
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
            // The argument order follows the accuracy test: scoped is third, crouching fifth,
            // blind fire sixth and running seventh, then skill 100 and health 190.
            return new WeaponSettings(0, false, false, false, false, false, false, 100, 190);
        }

        static Weapon Make(String name, WeaponSettings settings, Dictionary<String, float> stats)
        {
            // Weapon looks up its stats by its own name, so the table has one entry keyed by that
            // name.
            Dictionary<String, Dictionary<String, float>> weapons = new Dictionary<String, Dictionary<String, float>>();
            weapons.Add(name, stats);
            return new Weapon(name, weapons, AccuracyMods, settings);
        }

        static Dictionary<String, float> Falloff(float damage, float minDamageModifier)
        {
            // Falloff begins at 25 m, ends at 80 m, and MaxRange is 120 m.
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
            // 52.5 m is halfway from 25 to 80, so the damage is 30 × (1 - 0.5 × 0.5) = 22.5.
            Assert.Equal(22.5f, weapon.GetDamage(52.5f), 3);
            // Past 80 m the damage stays at the floor, 30 × 0.5 = 15, until MaxRange.
            Assert.Equal(15f, weapon.GetDamage(100), 3);
            // 121 m is past MaxRange 120, so the damage is zero.
            Assert.Equal(0f, weapon.GetDamage(121), 3);
        }

        [Fact]
        public void MultiplayerDamageFloorIsTakenFromTheScaledDamage()
        {
            WeaponSettings settings = SinglePlayer();
            settings.IsMultiplayer = true;
            Weapon weapon = Make("WEAPON_RIFLE", settings, Falloff(30, 0.8f));

            // 30 × 1.0 × 0.72 = 21.6. The 0.8 floor applies to that scaled value, giving 17.28 at
            // 100 m.
            Assert.Equal(21.6f, weapon.GetDamage(10), 3);
            Assert.Equal(21.6f * 0.8f, weapon.GetDamage(100), 3);
        }

        [Fact]
        public void HashReadsEveryUtf8Byte()
        {
            // é and è differ only in their second UTF-8 byte, so equal hashes would mean that byte
            // was ignored.
            Assert.NotEqual(Hash.ComputeUint("\u00e9"), Hash.ComputeUint("\u00e8"));
            // The first commit's value for an ASCII name, which the loader also prints.
            Assert.Equal(453432689u, Hash.ComputeUint("WEAPON_PISTOL"));
        }

        [Fact]
        public void HashFoldsCaseAndBackslashesAndGivesZeroForNullAndEmpty()
        {
            Assert.Equal(Hash.ComputeUint("weapon_pistol"), Hash.ComputeUint("WEAPON_PISTOL"));
            Assert.Equal(Hash.ComputeUint("a/b"), Hash.ComputeUint("a\\b"));
            // Null and empty input both give 0.
            Assert.Equal(0u, Hash.ComputeUint(null));
            Assert.Equal(0u, Hash.ComputeUint(""));
        }

        [Fact]
        public void ShotDelayIsFixedForNamedWeaponsAndElseScaledByAnimRate()
        {
            Dictionary<String, float> stats = new Dictionary<String, float> { { "ShotDelay", 0.5f }, { "AnimRate", 2.0f } };
            // WEAPON_PISTOL gets a fixed 0.34843206 whatever its stats are, while GetBaseStat
            // still returns the raw 0.5.
            Assert.Equal(0.34843206f, Make("WEAPON_PISTOL", SinglePlayer(), stats).GetStat("ShotDelay"));
            Assert.Equal(0.5f, Make("WEAPON_PISTOL", SinglePlayer(), stats).GetBaseStat("ShotDelay"));
            // Other weapons divide the delay by AnimRate, 0.5 / 2.0 = 0.25. Without AnimRate the
            // raw delay is kept, and an absent stat reads as 0.
            Assert.Equal(0.25f, Make("WEAPON_TEST", SinglePlayer(), stats).GetStat("ShotDelay"));
            stats.Remove("AnimRate");
            Assert.Equal(0.5f, Make("WEAPON_TEST", SinglePlayer(), stats).GetStat("ShotDelay"));
            Assert.Equal(0f, Make("WEAPON_TEST", SinglePlayer(), stats).GetStat("Damage"));
        }

        [Theory]
        [InlineData(0.0f, 100, false, false, false, false, 1.0f)]
        [InlineData(0.1f, 100, false, false, false, false, 0.9375f)]
        [InlineData(1.0f, 100, false, false, false, false, 0.75f)]
        [InlineData(1.0f, 0, false, false, false, false, 0.5f)]
        [InlineData(1.0f, 100, true, false, false, false, 0.8f)]
        [InlineData(1.0f, 100, false, true, false, false, 0.5f)]
        [InlineData(1.0f, 100, false, false, true, false, 0.625f)]
        [InlineData(1.0f, 100, false, false, false, true, 0.875f)]
        [InlineData(1.0f, 0, false, true, true, false, 0.0f)]
        public void AccuracyFloorFollowsRecoilSkillAndStance(float firingTime, int skill, bool crouching, bool running, bool blindFiring, bool scoped, float expectedMin)
        {
            WeaponSettings settings = new WeaponSettings(0, false, scoped, false, crouching, blindFiring, running, skill, 190);
            Dictionary<String, float> stats = new Dictionary<String, float>
            {
                { "RecoilTime", 0.4f }, { "RecoilMax", 0.5f }, { "RunningModifier", 2.0f }, { "ScopedInModifier", 0.5f }
            };
            WeaponAccuracy accuracy = Make("WEAPON_TEST", settings, stats).GetAccuracy(firingTime);

            // Every case fits 1 - RecoilMax × recoil modifier × stance factor × min(1, firingTime
            // / RecoilTime), floored at 0. For example, 1 - 0.5 × 0.5 × 0.25 = 0.9375 at 0.1 s.
            // The last case gives 1 - 0.5 × 1.0 × 2 × 2 = -1, which is held at 0.
            Assert.Equal(expectedMin, accuracy.AccuracyMin, 4);
            Assert.Equal(1.0f, accuracy.AccuracyMax);
            // Accuracy is expected to be the midpoint of the minimum and the maximum.
            Assert.Equal((expectedMin + 1.0f) / 2, accuracy.Accuracy, 4);
            Assert.False(accuracy.ShouldAlwaysMiss);
        }

        [Fact]
        public void RecentHitLowersAccuracyInMultiplayerOnlyAndZeroAccuracyAlwaysMisses()
        {
            Dictionary<String, float> stats = new Dictionary<String, float> { { "RecoilTime", 0.4f }, { "RecoilMax", 0.5f } };
            WeaponSettings settings = SinglePlayer();
            settings.WasRecentlyHit = true;
            // In Single Player a recent hit is ignored, so the maximum stays 1.
            Assert.Equal(1.0f, Make("WEAPON_TEST", settings, stats).GetAccuracy(1.0f).AccuracyMax);

            settings.IsMultiplayer = true;
            // In multiplayer the recent hit scales the maximum by 0.5, and the minimum is expected
            // to match it after a full second of recoil.
            WeaponAccuracy accuracy = Make("WEAPON_TEST", settings, stats).GetAccuracy(1.0f);
            Assert.Equal(0.5f, accuracy.AccuracyMax);
            Assert.Equal(0.5f, accuracy.AccuracyMin);

            Dictionary<String, float> mods = new Dictionary<String, float>(AccuracyMods);
            mods["RECENTLY_DAMAGED_MODIFIER"] = 0f;
            Dictionary<String, Dictionary<String, float>> weapons = new Dictionary<String, Dictionary<String, float>> { { "WEAPON_TEST", stats } };
            // A zero modifier takes accuracy to zero, which is flagged as always missing.
            Assert.True(new Weapon("WEAPON_TEST", weapons, mods, settings).GetAccuracy(1.0f).ShouldAlwaysMiss);
        }

        [Fact]
        public void ShotgunCountsThePelletsInsideTheTargetUpToMaxRange()
        {
            Weapon shotgun = Make("WEAPON_TEST", SinglePlayer(), new Dictionary<String, float>
            {
                { "BulletCount", 8 }, { "BatchSpread", 0.1f }, { "MaxRange", 40 }, { "ClipSize", 8 }, { "ShotDelay", 0.9f }
            });

            // At 5 m all 8 pellets land. At 10 m the spread reaches 1.5 and only 6 land.
            Assert.Equal(8, shotgun.GetRecoil(5).AccurateShots);
            Assert.Equal(1.5f, shotgun.GetRecoil(10).Max, 4);
            Assert.Equal(6, shotgun.GetRecoil(10).AccurateShots);
            // 41 m is past MaxRange 40, so no pellet counts.
            Assert.Equal(0, shotgun.GetRecoil(41).AccurateShots);
        }

        [Fact]
        public void AccurateShotsAreCutOffOnceTheSpreadPassesTheTarget()
        {
            Dictionary<String, float> stats = new Dictionary<String, float>
            {
                { "Spread", 1 }, { "MaxRange", 200 }, { "ClipSize", 30 }, { "ShotDelay", 0.1f },
                { "RecoilTime", 0.4f }, { "RecoilMax", 0.5f }, { "RecoilRecovery", 1 }
            };
            Weapon weapon = Make("WEAPON_TEST", SinglePlayer(), stats);

            // At 60 m the spread still fits the target, so all 30 rounds count.
            Assert.Equal(30, weapon.GetRecoil(60).AccurateShots);
            WeaponRecoil recoil = weapon.GetRecoil(120);
            // This fits RecoilMax × RECOIL_MODIFIER_MIN × ShotDelay / RecoilTime = 0.5 × 0.5 × 0.1
            // / 0.4.
            Assert.Equal(0.0625f, recoil.PerShot, 4);
            Assert.Equal(0.625f, recoil.LossIdle, 4);
            // floor(1.365 / 2.0 / 0.0625) + 1
            Assert.Equal(11, recoil.AccurateShots);

            Dictionary<String, float> mods = new Dictionary<String, float>(AccuracyMods);
            mods["RECENTLY_DAMAGED_MODIFIER"] = 0.25f;
            WeaponSettings settings = SinglePlayer();
            settings.IsMultiplayer = true;
            settings.WasRecentlyHit = true;
            Dictionary<String, Dictionary<String, float>> weapons = new Dictionary<String, Dictionary<String, float>> { { "WEAPON_TEST", stats } };
            // With a recent-hit modifier of 0.25 in multiplayer, no shot counts at 120 m.
            Assert.Equal(0, new Weapon("WEAPON_TEST", weapons, mods, settings).GetRecoil(120).AccurateShots);

            // With no recoil every shot lands, however wide the spread.
            stats["RecoilMax"] = 0;
            Assert.Equal(30, Make("WEAPON_TEST", SinglePlayer(), stats).GetRecoil(120).AccurateShots);
        }

        static Weapon Rifle(int health, String name = "WEAPON_TEST")
        {
            WeaponSettings settings = SinglePlayer();
            settings.Health = health;
            // 20 damage, a 10-round clip and a 0.1 s delay, with full damage out to 50 m. The
            // health argument sets how much damage a kill needs.
            return Make(name, settings, new Dictionary<String, float>
            {
                { "Damage", 20 }, { "ClipSize", 10 }, { "ShotDelay", 0.1f }, { "MinDamageModifier", 0.5f },
                { "StartFalloffRange", 50 }, { "EndFalloffRange", 80 }, { "MaxRange", 100 }
            });
        }

        static WeaponRecoil Recoil(int accurateShots, float perShot, float lossIdle)
        {
            // A hand-built recoil result, so the pattern tests do not depend on GetRecoil.
            WeaponRecoil recoil = new WeaponRecoil();
            recoil.AccurateShots = accurateShots;
            recoil.PerShot = perShot;
            recoil.LossIdle = lossIdle;
            return recoil;
        }

        [Fact]
        public void PatternsEmptyTheClipInOneBurstOrInSettledBursts()
        {
            WeaponPatterns full = Rifle(190).GetWeaponPatterns(Recoil(10, 0.1f, 1), 10);
            Assert.Equal(1f, full.Firing.Bursts);
            // All 10 shots are accurate: 10 × 20 = 200 damage over 10 × 0.1 = 1.0 s.
            Assert.Equal(200f, full.Firing.Damage, 3);
            Assert.Equal(1.0f, full.Firing.Length, 3);
            // 190 / 20 rounds up to 10 shots, and their 9 gaps take 0.9 s.
            Assert.Equal(10f, full.Kill.Shots);
            Assert.Equal(0.9f, full.Kill.Length, 3);

            WeaponPatterns bursts = Rifle(190, "WEAPON_PISTOL50").GetWeaponPatterns(Recoil(4, 0.1f, 0.5f), 10);
            // 10 rounds in bursts of 4 make 2.5 bursts. The 1.5 gaps each wait 0.4 / 0.5 = 0.8 s,
            // a total of 1.2, giving 1.0 + 1.2 = 2.2.
            Assert.Equal(2.5f, bursts.Firing.Bursts, 3);
            Assert.Equal(1.2f, bursts.Firing.SettleTime, 3);
            Assert.Equal(2.2f, bursts.Firing.Length, 3);
            Assert.Equal(1.2f, bursts.Kill.SettleTime, 3);
            // The kill also takes 10 shots, so 0.9 + 1.2 = 2.1.
            Assert.Equal(2.1f, bursts.Kill.Length, 3);

            // Other weapons fire the whole clip, and the 6 shots past AccurateShots deal 60%.
            WeaponPatterns misses = Rifle(190).GetWeaponPatterns(Recoil(4, 0.1f, 0.5f), 10);
            Assert.Equal(1f, misses.Firing.Bursts);
            // 4 × 20 + 6 × 20 × 0.6 = 80 + 72 = 152.
            Assert.Equal(152f, misses.Firing.Damage, 3);
            Assert.Equal(1.0f, misses.Firing.Length, 3);
            // 152 over 10 shots is 15.2 per shot, and 190 / 15.2 = 12.5 rounds up to 13.
            Assert.Equal(13f, misses.Kill.Shots);

            // With no recoil per shot there is nothing to settle.
            Assert.Equal(0f, Rifle(190).GetWeaponPatterns(Recoil(4, 0, 0), 10).Kill.SettleTime);
            // With no accurate shot no kill is ever reached, so the length is infinite.
            Assert.True(Single.IsPositiveInfinity(Rifle(190).GetWeaponPatterns(Recoil(0, 0.1f, 1), 10).Kill.Length));
        }

        [Fact]
        public void PatternsAddOneAndAHalfSecondsForEachReload()
        {
            WeaponPatterns patterns = Rifle(450).GetWeaponPatterns(Recoil(10, 0.1f, 1), 10);
            // 450 / 20 = 22.5 rounds up to 23 shots, which needs two reloads of 1.5 s.
            Assert.Equal(23f, patterns.Kill.Shots);
            Assert.Equal(3.0f, patterns.Kill.ReloadTime, 3);
            Assert.Equal(1.3f, patterns.Kill.SettleTime, 3);
            // 22 gaps × 0.1 + 3.0 reload + 1.3 settle = 6.5.
            Assert.Equal(6.5f, patterns.Kill.Length, 3);
        }

        [Fact]
        public void ShotgunPatternCountsEveryAccuratePelletPerShot()
        {
            Weapon shotgun = Make("WEAPON_TEST", SinglePlayer(), new Dictionary<String, float>
            {
                { "BulletCount", 8 }, { "ClipSize", 8 }, { "ShotDelay", 0.9f }, { "Damage", 10 },
                { "StartFalloffRange", 20 }, { "EndFalloffRange", 30 }, { "MaxRange", 40 }
            });
            WeaponPatterns patterns = shotgun.GetWeaponPatterns(Recoil(6, 0, 0), 10);

            // 6 accurate pellets × 10 damage = 60 per shot.
            Assert.Equal(60f, patterns.Firing.Damage, 3);
            Assert.Equal(0.9f, patterns.Firing.Length, 3);
            // 190 / 60 rounds up to 4 shots, and three gaps of 0.9 s make 2.7.
            Assert.Equal(4f, patterns.Kill.Shots);
            Assert.Equal(2.7f, patterns.Kill.Length, 3);
        }
    }
}
