/*
 * Estimates how a weapon performs for a shooter in a given situation, using a per-weapon table of
 * named float stats, a shared table of accuracy modifiers and a WeaponSettings value. GetDamage
 * applies damage falloff over range. GetAccuracy turns recoil over a firing time into accuracy
 * bounds. GetRecoil uses that accuracy to work out spread and how many shots stay inside a target
 * of fixed height. GetWeaponPatterns turns that recoil result into times for emptying a clip and
 * for killing a target with Settings.Health, so call it after GetRecoil with the same range. Hash
 * is a separate, case-insensitive string hash.
 */
using System;
using System.Collections.Generic;

namespace WeaponStatsViewer
{
    /// <summary>
    /// Describes the shooter's situation, copied by value into each Weapon when it is constructed.
    /// </summary>
    public struct WeaponSettings
    {
        public bool WasRecentlyHit;
        public bool IsMultiplayer;
        public bool IsScopedIn;
        public bool IsCrouching;
        public bool IsBlindFiring;
        public bool IsRunning;
        /// <summary>
        /// Expected range is 0 to 100, read through GetSkillScaler. Values outside that range push
        /// the skill-based modifiers beyond their MIN and MAX bounds.
        /// </summary>
        public int ShootingAbility;
        /// <summary>
        /// Health of the target. GetWeaponPatterns divides it by damage to count the shots needed
        /// to kill.
        /// </summary>
        public int Health;

        public WeaponSettings(float range, bool isMultiplayer, bool isScopedIn, bool wasRecentlyHit, bool isCrouching, bool isBlindFiring, bool isRunning, int shootingAbility, int health)
        {
            WasRecentlyHit = wasRecentlyHit;
            IsMultiplayer = isMultiplayer;
            IsScopedIn = isScopedIn;
            IsCrouching = isCrouching;
            IsBlindFiring = isBlindFiring;
            IsRunning = isRunning;
            ShootingAbility = shootingAbility;
            Health = health;
        }
    }

    /// <summary>
    /// Result of GetAccuracy. All three floats are clamped to the range 0 to 1, and AccuracyMin
    /// never exceeds AccuracyMax.
    /// </summary>
    public struct WeaponAccuracy
    {
        /// <summary>
        /// Midpoint of AccuracyMin and AccuracyMax.
        /// </summary>
        public float Accuracy;
        public float AccuracyMin;
        public float AccuracyMax;
        /// <summary>
        /// Set when Accuracy is effectively zero. GetRecoil then treats every shot as a miss.
        /// </summary>
        public bool ShouldAlwaysMiss;

        public WeaponAccuracy(float accuracy, float accuracyMin, float accuracyMax, bool shouldAlwaysMiss)
        {
            Accuracy = accuracy;
            AccuracyMin = accuracyMin;
            AccuracyMax = accuracyMax;
            ShouldAlwaysMiss = shouldAlwaysMiss;
        }
    }

    /// <summary>
    /// Answers stat, damage, accuracy and recoil queries for one named weapon. Missing entries in
    /// Stats read as 0, but missing keys in AccuracyMods throw KeyNotFoundException.
    /// </summary>
    public class Weapon
    {
        /// <summary>
        /// Reference distance for non-shotgun spread. At a range of 120, the spread diameter equals
        /// Spread times 2.
        /// </summary>
        const float STANDARD_ACCCURACY_RANGE = 120.0f;
        /// <summary>
        /// Used as the diameter of the target circle for shotguns and as the largest spread that
        /// still counts as a hit for other weapons.
        /// </summary>
        const float TARGET_HEIGHT_ACCURATE = 1.365f;
        const float ONE_OVER_100 = 1.0f / 100.0f;
        /// <summary>
        /// Cancels out in the shotgun radius: MaxRange times this times BatchSpread times 0.75,
        /// divided by this, gives MaxRange times BatchSpread times 0.75.
        /// </summary>
        const float SPREAD_DISTANCE_MULTIPLIER = 40.0f / 100.0f;
        const float SPREAD_SIZE_MOD = 1.0f / 4.0f;
        /// <summary>
        /// Applied to damage only when Settings.IsMultiplayer is set, after DamageModifier.
        /// </summary>
        const float NETWORK_DAMAGE_MODIFIER = 0.72f;

        /// <summary>
        /// Same dictionary object as the one stored for this name in the table passed to the
        /// constructor, or a new empty one if the name is absent.
        /// </summary>
        Dictionary<string, float> Stats;
        Dictionary<string, float> AccuracyMods;
        WeaponSettings Settings;
        /// <summary>
        /// Maps ability to a 0..1 weight where higher ability gives a smaller weight, for example
        /// ability 0 gives 1 and ability 75 gives 0.25.
        /// </summary>
        float GetSkillScaler()
        {
            return (1.0f - Settings.ShootingAbility * ONE_OVER_100);
        }
        /// <summary>
        /// Interpolates from RECOIL_MODIFIER_MAX at ability 0 down to RECOIL_MODIFIER_MIN at
        /// ability 100, for example halfway between them at ability 50.
        /// </summary>
        float GetSkillRecoilModifier()
        {
            return AccuracyMods["RECOIL_MODIFIER_MIN"] + GetSkillScaler() * (AccuracyMods["RECOIL_MODIFIER_MAX"] - AccuracyMods["RECOIL_MODIFIER_MIN"]);
        }
        /// <summary>
        /// Same interpolation as GetSkillRecoilModifier, using the BLIND_FIRE_MODIFIER bounds.
        /// </summary>
        float GetBlindFireModifier()
        {
            return AccuracyMods["BLIND_FIRE_MODIFIER_MIN"] + GetSkillScaler() * (AccuracyMods["BLIND_FIRE_MODIFIER_MAX"] - AccuracyMods["BLIND_FIRE_MODIFIER_MIN"]);
        }

        #region Accessors

        private string name;
        public string Name { get { return name; } private set { name = value; } }

        /// <summary>
        /// More than one bullet per shot marks a shotgun, and this switches GetRecoil and
        /// GetWeaponPatterns to their pellet branches.
        /// </summary>
        public bool IsShotgun()
        {
            return GetStat("BulletCount") > 1;
        }

        /// <summary>
        /// Raw table value, with none of the ShotDelay adjustments that GetStat applies.
        /// </summary>
        public float GetBaseStat(string statName)
        {

            if (Stats.ContainsKey(statName))
            {
                return Stats[statName];
            }
            return 0f;
        }

        /// <summary>
        /// Returns 0 when the weapon has no such stat. Only ShotDelay is adjusted, and only if the
        /// table holds a ShotDelay entry.
        /// </summary>
        public float GetStat(string statName)
        {
            if (Stats.ContainsKey(statName))
            {
                switch (statName)
                {
                    case "ShotDelay": // in seconds per shot
                        // These names get a fixed delay that replaces the table value, and
                        // AnimRate is not applied.
                        switch (Name)
                        {
                            case "WEAPON_ADVANCEDRIFLE": return 0.12004802f;
                            case "WEAPON_APPISTOL": return 0.10869565f;
                            case "WEAPON_ASSAULTRIFLE": return 0.15822785f;
                            case "WEAPON_ASSAULTSHOTGUN": return 0.30030030f;
                            case "WEAPON_CARBINERIFLE": return 0.13495277f;
                            case "WEAPON_COMBATMG": return 0.10799136f;
                            case "WEAPON_COMBATPISTOL": return 0.34013605f;
                            case "WEAPON_HEAVYSNIPER": return 1.19047619f;
                            case "WEAPON_MG": return 0.13698630f;
                            case "WEAPON_MICROSMG": return 0.12594458f; 
                            case "WEAPON_MINIGUN": return 0.02216803f;

                            case "WEAPON_PISTOL": return 0.34843206f;
                            case "WEAPON_PUMPSHOTGUN": return 0.87719298f;
                            case "WEAPON_SAWNOFFSHOTGUN": return 0.88495576f;
                            case "WEAPON_SMG": return 0.11806375f; 

                            case "WEAPON_SNIPERRIFLE": return 1.49253731f;
                            case "WEAPON_STUNGUN": return 2.77777777f; 
                        }
                        // For other names, the delay is divided by a positive AnimRate, for
                        // example 0.3 divided by 1.5 gives 0.2. A missing or zero AnimRate leaves
                        // the raw value.
                        float AnimRate = GetStat("AnimRate");
                        if (AnimRate > 0)
                            return Stats[statName] / AnimRate;
                        break;
                }
                return Stats[statName];
            }
            return 0f;
        }

        /// <summary>
        /// Damage is full up to StartFalloffRange, falls linearly to Damage times MinDamageModifier
        /// at EndFalloffRange, and stays there up to MaxRange. Beyond MaxRange it is 0, so a weapon
        /// without MaxRange deals nothing at any positive range.
        /// </summary>
        public float GetDamage(float range)
        {
            float MaxDamage = GetStat("Damage");
            float StartFalloffRange = GetStat("StartFalloffRange");
            float EndFalloffRange = GetStat("EndFalloffRange");

            float MaxRangeWeapon = GetStat("MaxRange");

            // The multiplayer scaling happens before MinDamage is derived, so the minimum shrinks
            // by the same factors.
            if (Settings.IsMultiplayer)
            {
                MaxDamage *= GetStat("DamageModifier");
                MaxDamage = MaxDamage * NETWORK_DAMAGE_MODIFIER;
            }
            float MinDamage = MaxDamage * GetStat("MinDamageModifier");
            if (range > MaxRangeWeapon)
                return 0.0f;

            if (range <= StartFalloffRange)
                return MaxDamage;

            if (range >= EndFalloffRange)
                return MinDamage;

            // Example: Damage 40, MinDamageModifier 0.5, falloff from 10 to 50, range 30 gives (1
            // - 20/40) * 20 + 20 = 30.
            return (1 - (range - StartFalloffRange) / (EndFalloffRange - StartFalloffRange)) * (MaxDamage - MinDamage) + MinDamage;
        }

        /// <summary>
        /// firingTime is how long the trigger has been held, and it is capped at RecoilTime.
        /// </summary>
        public WeaponAccuracy GetAccuracy(float firingTime)
        {
            // AccuracyMin first accumulates recoil variance starting from 0, and is converted to 1
            // minus that variance only after all modifiers are applied.
            WeaponAccuracy weaponAccuracy = new WeaponAccuracy(1.0f, 0.0f, 1.0f, false);
            if (firingTime > 0)
            {
                float FullRecoilTime = GetStat("RecoilTime");
                float RecoilVariance = GetStat("RecoilMax");

                // With no firing time or no RecoilTime, variance stays 0. The running, blind-fire
                // and scope multipliers then have no effect, and AccuracyMin ends at 1.
                if (FullRecoilTime > 0)
                {
                    // Example: RecoilMax 0.4, RecoilTime 2, firingTime 1 and a skill modifier of 1
                    // give a variance of 0.2, which becomes AccuracyMin 0.8 and Accuracy 0.9.
                    float MaxRecoilTime = Math.Min(firingTime, FullRecoilTime);
                    float RecoilScale = MaxRecoilTime / FullRecoilTime;

                    if (Settings.IsCrouching)
                        RecoilVariance *= AccuracyMods["RECOIL_CROUCHED_MODIFIER"];

                    RecoilVariance *= GetSkillRecoilModifier();

                    weaponAccuracy.AccuracyMin = (RecoilVariance * RecoilScale);


                }
            }
            if (Settings.IsRunning)
            {
                weaponAccuracy.AccuracyMin *= GetStat("RunningModifier");
            }
            if (Settings.IsBlindFiring)
            {
                weaponAccuracy.AccuracyMin *= GetBlindFireModifier();
            }
            if (Settings.IsScopedIn)
            {
                weaponAccuracy.AccuracyMin *= GetStat("ScopedInModifier");
            }


            // Turns variance into accuracy, clamping it so that a variance above 1 gives 0 and a
            // negative variance gives 1.
            weaponAccuracy.AccuracyMin = Math.Min(1.0f, Math.Max(0.0f, 1 - weaponAccuracy.AccuracyMin));

            // AccuracyMax stays 1 unless the shooter was recently hit in multiplayer.
            if (Settings.IsMultiplayer && Settings.WasRecentlyHit)
            {
                weaponAccuracy.AccuracyMax *= AccuracyMods["RECENTLY_DAMAGED_MODIFIER"];
            }
            weaponAccuracy.AccuracyMax = Math.Min(1.0f, Math.Max(0.0f, weaponAccuracy.AccuracyMax));

            // Keeps the bounds ordered when the recently-hit modifier lowers AccuracyMax below
            // AccuracyMin.
            weaponAccuracy.AccuracyMin = Math.Min(weaponAccuracy.AccuracyMin, weaponAccuracy.AccuracyMax);

            weaponAccuracy.Accuracy = (weaponAccuracy.AccuracyMin + weaponAccuracy.AccuracyMax) / 2.0f;

            if (weaponAccuracy.Accuracy <= 0.000001f)
                weaponAccuracy.ShouldAlwaysMiss = true;
            return weaponAccuracy;
        }

        /// <summary>
        /// Returns an all-zero WeaponRecoil when range exceeds MaxRange, which GetWeaponPatterns
        /// reads as no accurate shots.
        /// </summary>
        public WeaponRecoil GetRecoil(float range)
        {
            int StoreAmmo = (int)GetStat("ClipSize");
            float StoreShotDelay = GetStat("ShotDelay");
            float MaxRange = GetStat("MaxRange"); // MaxSpreadRange

            #region Setting up variables

            // The one return value
            WeaponRecoil weaponRecoil;
            weaponRecoil = new WeaponRecoil();

            // Accuracy is taken after one shot delay, so AccuracyMin reflects the recoil from a
            // single shot.
            WeaponAccuracy weaponAccuracy = GetAccuracy(StoreShotDelay);
            #endregion
            if (MaxRange >= range)
            {
                if (IsShotgun())
                {
                    // Shotgun pellet spread
                    float spreadDistance = MaxRange * SPREAD_DISTANCE_MULTIPLIER;
                    // The radius works out to MaxRange * BatchSpread * 0.75, and the diameter
                    // grows linearly to twice that at MaxRange.
                    float spreadDistanceCurrent = spreadDistance * GetStat("BatchSpread");

                    float spreadRadius = spreadDistanceCurrent * 0.75f / SPREAD_DISTANCE_MULTIPLIER;

                    // assume spread grows linearly with distance
                    weaponRecoil.Max = spreadRadius * (range / MaxRange) * 2.0f;

                    // Share of the pellets that land inside the target area
                    double radiusLarge = Math.PI * Math.Pow(weaponRecoil.Max * 0.5f, 2.0);
                    // Example: MaxRange 40, BatchSpread 0.1 and range 20 give a spread diameter of
                    // 3. The area ratio is 0.6825² / 1.5² ≈ 0.207, so 8 pellets give 1 + floor(7 *
                    // 0.207) = 2 accurate shots.
                    double radiusSmall = Math.PI * Math.Pow(TARGET_HEIGHT_ACCURATE * 0.50f, 2.0);
                    // A spread smaller than the target, including a spread of zero at range 0,
                    // counts every pellet.
                    float percentRadius = radiusSmall > radiusLarge ? 1.0f : (float)(radiusSmall / radiusLarge);
                    weaponRecoil.AccurateShots = 1 + ((int)Math.Floor((GetStat("BulletCount") - 1) * percentRadius));
                }
                else
                {
                    // Total radius if the recoil of all shots were applied to the same shot
                    weaponRecoil.Max = GetStat("Spread") * (range / STANDARD_ACCCURACY_RANGE) * 2.0f;

                    // Implementation of existing weapon mechanics
                    weaponRecoil.PerShot = (1 - weaponAccuracy.AccuracyMin);

                    // Number of shots before recoil is fully built up, limited to the clip and
                    // truncated toward zero.
                    weaponRecoil.ShotsToMax = (int)Math.Min((GetStat("RecoilTime") / StoreShotDelay), StoreAmmo);

                    // Recoil recovered per second while not firing. PerShot / LossIdle reduces to
                    // ShotDelay / RecoilRecovery.
                    weaponRecoil.LossIdle = (weaponRecoil.PerShot * GetStat("RecoilRecovery") / StoreShotDelay);

                    weaponRecoil.AccurateShots = StoreAmmo;
                    
                    // Spread that fits within the target height keeps the whole clip accurate.
                    if (weaponRecoil.Max > TARGET_HEIGHT_ACCURATE)
                    {
                        if (weaponAccuracy.ShouldAlwaysMiss || weaponRecoil.Max * (1 - weaponAccuracy.AccuracyMax) > TARGET_HEIGHT_ACCURATE)
                        {
                            weaponRecoil.AccurateShots = 0;
                        }
                        else
                        {
                            // Example: Max 2.73 and PerShot 0.1 give floor(0.5 / 0.1) + 1 = 6
                            // shots. A PerShot of 0 makes the quotient infinite, so the clip size
                            // is used.
                            weaponRecoil.AccurateShots =
                                (int)Math.Min(StoreAmmo,
                                Math.Floor(TARGET_HEIGHT_ACCURATE / weaponRecoil.Max / weaponRecoil.PerShot) + 1);
                        }
                    }
                }
            }
            return weaponRecoil;
        }

        /// <summary>
        /// Firing describes emptying one clip and Kill describes bringing Settings.Health to zero.
        /// No accurate shots leaves everything zero except an infinite Kill.Length.
        /// </summary>
        public WeaponPatterns GetWeaponPatterns(WeaponRecoil weaponRecoil, float range)
        {
            WeaponPatterns weaponPatterns;
            weaponPatterns = new WeaponPatterns();
            weaponPatterns.Firing = new WeaponPattern();
            weaponPatterns.Kill = new WeaponPattern();
            if (weaponRecoil.AccurateShots <= 0)
            {
                weaponPatterns.Kill.Length = float.PositiveInfinity;
                return weaponPatterns;
            }
            else
            {
                // Calculate how long to kill, or how much damage has been done after X seconds.
                if (IsShotgun())
                {
                    weaponPatterns.Firing.Bursts = 1;
                    weaponPatterns.Firing.Shots = 1;
                    weaponPatterns.Firing.Length = GetStat("ShotDelay");
                    weaponPatterns.Firing.Damage = GetDamage(range) * weaponRecoil.AccurateShots;
                    weaponPatterns.Firing.ReloadTime = 0f;

                    // Each shotgun shot deals per-pellet damage times the accurate pellets, and
                    // Kill.Shots is rounded up to whole shots.
                    weaponPatterns.Kill.Shots = (float)Math.Ceiling(Settings.Health / (GetDamage(range) * weaponRecoil.AccurateShots));
                    // 1.5 seconds per extra clip, for example 5 shots from a clip of 2 gives
                    // ceil(1.5) * 1.5 = 3 seconds.
                    weaponPatterns.Kill.ReloadTime = (float)Math.Ceiling(weaponPatterns.Kill.Shots / GetStat("ClipSize") - 1) * 1.5f;
                    // The first shot fires at time zero, so only Shots minus 1 delays are counted.
                    weaponPatterns.Kill.Length = GetStat("ShotDelay") * (weaponPatterns.Kill.Shots - 1) + weaponPatterns.Kill.ReloadTime;
                }
                else
                {
                    weaponPatterns.Firing.Damage = GetDamage(range) * GetStat("ClipSize");
                    weaponPatterns.Firing.Shots = GetStat("ClipSize");

                    // Lower average modifier based on time spent missing the first shot(s)
                    if (weaponRecoil.AccurateShots < weaponPatterns.Firing.Shots && !Name.StartsWith("WEAPON_PISTOL"))
                    {
                        // Example: a clip of 30 with 6 accurate shots gives 0.8 misses, so damage
                        // is scaled by 0.8 * 0.6 + 0.2 = 0.68. Shots stays at the clip size, which
                        // later makes Bursts 1 and SettleTime 0.
                        float percentMisses = (weaponPatterns.Firing.Shots - weaponRecoil.AccurateShots) / weaponPatterns.Firing.Shots;
                        weaponPatterns.Firing.Damage *= (percentMisses * 0.6f + (1 - percentMisses));
                    }
                    else weaponPatterns.Firing.Shots = weaponRecoil.AccurateShots;

                    // AccurateShots never exceeds ClipSize on this path, so this holds only when
                    // the whole clip is accurate.
                    if (weaponRecoil.AccurateShots >= GetStat("ClipSize"))
                    {
                        weaponPatterns.Firing.Bursts = 1;
                        weaponPatterns.Firing.Length = GetStat("ShotDelay") * GetStat("ClipSize");
                    }
                    else
                    {
                        // Bursts is ClipSize / Shots with no rounding; for example a pistol's
                        // clip of 30 with 7 accurate shots gives about 4.29 bursts.
                        weaponPatterns.Firing.Bursts = GetStat("ClipSize") / weaponPatterns.Firing.Shots;
                        // Average time spent allowing the cursor to recenter
                        weaponPatterns.Firing.SettleTime = (weaponPatterns.Firing.Bursts - 1) * weaponPatterns.Firing.Shots * weaponRecoil.PerShot / weaponRecoil.LossIdle;

                        // Firing time for the whole clip plus the pauses for recoil to recover
                        // between bursts.
                        weaponPatterns.Firing.Length = GetStat("ShotDelay") * (GetStat("ClipSize")) + weaponPatterns.Firing.SettleTime;
                    }

                    // Uses the average damage per shot over the clip, including any miss scaling.
                    weaponPatterns.Kill.Shots = (float)Math.Ceiling(Settings.Health / (weaponPatterns.Firing.Damage / GetStat("ClipSize")));

                    // Assume shooting in bursts
                    // Total time settling to recenter
                    weaponPatterns.Kill.SettleTime = Math.Max(weaponPatterns.Kill.Shots - weaponRecoil.AccurateShots, 0) * weaponRecoil.PerShot / weaponRecoil.LossIdle;
                    // PerShot and LossIdle both being 0 gives 0/0, which is treated as no
                    // settling.
                    if (float.IsNaN(weaponPatterns.Kill.SettleTime))
                        weaponPatterns.Kill.SettleTime = 0f;
                    // Assume 1.5 seconds to reload
                    weaponPatterns.Kill.ReloadTime = (float)Math.Ceiling(weaponPatterns.Kill.Shots / GetStat("ClipSize") - 1) * 1.5f;

                    // Adds shot delays after the first shot, the settling for shots beyond
                    // AccurateShots, and the reloads.
                    weaponPatterns.Kill.Length = GetStat("ShotDelay") * (weaponPatterns.Kill.Shots - 1) + weaponPatterns.Kill.SettleTime + weaponPatterns.Kill.ReloadTime;
                }
                return weaponPatterns;
            }
        }
        #endregion

        /// <summary>
        /// An unknown weaponName gets an empty stat table, so every stat reads as 0 rather than
        /// throwing.
        /// </summary>
        public Weapon(string weaponName, Dictionary<string, Dictionary<string, float>> weapons, Dictionary<string, float> accuracyMods, WeaponSettings settings)
        {
            Name = weaponName;
            Settings = settings;
            AccuracyMods = accuracyMods;

            if (weapons.ContainsKey(weaponName))
                Stats = weapons[weaponName];
            else
                Stats = new Dictionary<string, float> ();
        }
        
    }

    /// <summary>
    /// A null or empty string hashes to 0. ComputeInt reinterprets the same bits as a signed value,
    /// so results above int.MaxValue come out negative under the default unchecked conversion.
    /// </summary>
    public static class Hash
    {
        public static int ComputeInt(string str)
        {
            return (int)ComputeUint(str);
        }

        public static uint ComputeUint(string str)
        {
            if (str == null || str.Equals(""))
            {
                return 0;
            }
            else
            {
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
                uint hash = 0;
                for (int i = 0; i < bytes.Length; i++)
                {
                    byte key = bytes[i];
                    // Only ASCII letters are lowered, so "A\B" and "a/b" hash equal but non-ASCII
                    // case differences still change the hash.
                    if (key >= 'A' && key <= 'Z')  // tolower
                        key += 'a' - 'A';
                    else if (key == '\\')     // convert backslash to forward slash
                        key = (byte)'/';
                    // Each byte is added and then mixed with a shift-add and a shift-xor. The uint
                    // arithmetic wraps on overflow.
                    hash += key;
                    hash += (hash << 10);
                    hash ^= (hash >> 6);
                }
                // A final mix spreads the bits of the last bytes across the whole value.
                hash += (hash << 3);
                hash ^= (hash >> 11);
                hash += (hash << 15);
                return hash;
            }
        }
    }

    /// <summary>
    /// One timing result. Shots and Bursts are floats because bursts can be fractional and kill
    /// counts are derived from float division.
    /// </summary>
    public struct WeaponPattern
    {
        public float Shots;
        public float Length; // in seconds
        public float Bursts; // # of bursts to empty clip
        public float SettleTime; // How long you wait inbetween shots
        public float ReloadTime;
        public float Damage;
    }

    public struct WeaponPatterns
    {
        public WeaponPattern Firing;
        public WeaponPattern Kill;
    }

    public struct WeaponRecoil
    {
        public float Base;
        /// <summary>
        /// Spread diameter at the queried range.
        /// </summary>
        public float Max;
        /// <summary>
        /// Accuracy lost per shot, equal to 1 minus AccuracyMin after one shot delay. It stays 0
        /// for shotguns.
        /// </summary>
        public float PerShot;
        public float LossIdle;
        public float ShotsToMax;
        /// <summary>
        /// Pellets on target for shotguns, or shots per clip that stay on target for other weapons.
        /// </summary>
        public int AccurateShots;
    }

}
