/*
 * Gives each hit point a random level in Awake. In Start, it derives the point's maximum health,
 * decay per second, heal gain and strike damage from its type and that level. Awake must run
 * first, because FillStats reads Level, and both steps read Point.Type from the sibling
 * ParliamentHitPoint. Only maximum health, decay and strike damage are pushed into Point.Health.
 * GainedPointsOnHeal stays in its public field and is not passed on here. Strike damage is
 * re-rolled as a random share of maximum health, so two points of the same type and level can
 * differ.
 */
using UnityEngine;

public class ParliamentHitPointStatistics : MonoBehaviour
{
    public int StrikesCount;
    public int HealthPoints;
    public int GainedPointsOnHeal ;
    public int HealthDecreasePerSecond;
    public int StikeHealthDecrease;
    /// <summary>
    /// Chosen in Awake by GetRandomHitPointLevel, before FillStats reads it in Start.
    /// </summary>
    public HitPointlevel Level;
    private ParliamentHitPoint Point;
    public enum HitPointlevel
    {
        Level1,
        Level2,
        Level3
    }
    void Awake()
    {
        Point = GetComponent<ParliamentHitPoint>();
        Level = GetRandomHitPointLevel();
    }
    private void Start()
    {
        FillStats();
    }
    


    HitPointlevel GetRandomHitPointLevel()
    {
        // Random.Range with integers excludes its upper bound. Plants are always Level1, Light and
        // Floor get Level1 or Level2, and every other type gets one of the three levels.
        ParliamentHitPointsManager.HitPointType pointType = Point.Type;
        int LevelIndex;
        if (pointType == ParliamentHitPointsManager.HitPointType.Plant)
        {
            LevelIndex = 0;
        }
        else if (pointType == ParliamentHitPointsManager.HitPointType.Light || pointType == ParliamentHitPointsManager.HitPointType.Floor)
        {
            LevelIndex = Random.Range(0, 2);
        }
        else
        {
            LevelIndex = Random.Range(0, 3); 
        }

        if(LevelIndex == 0)
        {
            return HitPointlevel.Level1;
        }else if(LevelIndex == 1)
        {
            return HitPointlevel.Level2;
        }
        return HitPointlevel.Level3;
    }
    void FillStats()
    {
        ParliamentHitPointsManager.HitPointType pointType = Point.Type;

        // These defaults remain for any type with no case below, and for a level that a case does
        // not cover.
        HealthPoints = 100;
        HealthDecreasePerSecond = 10;
        GainedPointsOnHeal = 20;
        StikeHealthDecrease = 50;
        switch (pointType)
        {
            case ParliamentHitPointsManager.HitPointType.Roof:
                if(Level == HitPointlevel.Level1)
                {
                    HealthPoints = 390;
                    HealthDecreasePerSecond = 29;
                    GainedPointsOnHeal = 370;
                }else if (Level == HitPointlevel.Level2)
                {
                    HealthPoints = 430;
                    HealthDecreasePerSecond = 33;
                    GainedPointsOnHeal = 395;
                }
                else
                {
                    HealthPoints = 460;
                    HealthDecreasePerSecond = 35;
                    GainedPointsOnHeal = 400;
                }
                // Roof decay is lowered by 5 after the level is picked, for example 29 becomes 24
                // for Level1 and 35 becomes 30 for Level3.
                HealthDecreasePerSecond -= 5;
                // The float Random.Range includes both ends, and the int cast truncates; for
                // example, a Level1 roof with a factor of 0.5 takes 390 * 0.5 = 195 per strike.
                StikeHealthDecrease = (int)(HealthPoints * Random.Range(0.45f, 0.65f));
                break;
            case ParliamentHitPointsManager.HitPointType.Stairs:
                if (Level == HitPointlevel.Level1)
                {
                    HealthPoints = 340;
                    HealthDecreasePerSecond = 24;
                    GainedPointsOnHeal = 310;
                }
                else if (Level == HitPointlevel.Level2)
                {
                    HealthPoints = 380;
                    HealthDecreasePerSecond = 28;
                    GainedPointsOnHeal = 335;
                }
                else
                {
                    HealthPoints = 410;
                    HealthDecreasePerSecond = 31;
                    GainedPointsOnHeal = 355;
                }
                StikeHealthDecrease = (int)(HealthPoints * Random.Range(0.45f, 0.65f));
                break;
            case ParliamentHitPointsManager.HitPointType.Floor:
                // No Level3 branch here, because GetRandomHitPointLevel only gives Floor Level1 or
                // Level2; any other level keeps the 100/10/20 defaults.
                if (Level == HitPointlevel.Level1)
                {
                    HealthPoints = 300;
                    HealthDecreasePerSecond = 15;
                    GainedPointsOnHeal = 200;
                }
                else if (Level == HitPointlevel.Level2)
                {
                    HealthPoints = 330;
                    HealthDecreasePerSecond = 17;
                    GainedPointsOnHeal = 235;
                }
                StikeHealthDecrease = (int)(HealthPoints * Random.Range(0.25f, 0.45f));
                break;
            case ParliamentHitPointsManager.HitPointType.Column:
                if (Level == HitPointlevel.Level1)
                {
                    HealthPoints = 200;
                    HealthDecreasePerSecond = 9;
                    GainedPointsOnHeal = 85;
                }
                else if (Level == HitPointlevel.Level2)
                {
                    HealthPoints = 230;
                    HealthDecreasePerSecond = 11;
                    GainedPointsOnHeal = 100;
                }
                else
                {
                    HealthPoints = 270;
                    HealthDecreasePerSecond = 13;
                    GainedPointsOnHeal = 120;
                }
                StikeHealthDecrease = (int)(HealthPoints * Random.Range(0.15f, 0.35f));
                break;
            case ParliamentHitPointsManager.HitPointType.Light:
                // The else covers Level2, the only other level that Light can roll.
                if (Level == HitPointlevel.Level1)
                {
                    HealthPoints = 130;
                    HealthDecreasePerSecond = 7;
                    GainedPointsOnHeal = 50;
                }
                else
                {
                    HealthPoints = 170;
                    HealthDecreasePerSecond = 9;
                    GainedPointsOnHeal = 75;
                }
                StikeHealthDecrease = (int)(HealthPoints * Random.Range(0.15f, 0.35f));
                break;
            case ParliamentHitPointsManager.HitPointType.Tree:
                if (Level == HitPointlevel.Level1)
                {
                    HealthPoints = 320;
                    HealthDecreasePerSecond = 16;
                    GainedPointsOnHeal = 245;
                }
                else if (Level == HitPointlevel.Level2)
                {
                    HealthPoints = 360;
                    HealthDecreasePerSecond = 19;
                    GainedPointsOnHeal = 265;
                }
                else
                {
                    HealthPoints = 390;
                    HealthDecreasePerSecond = 20;
                    GainedPointsOnHeal = 290;
                }
                StikeHealthDecrease = (int)(HealthPoints * Random.Range(0.25f, 0.45f));
                break;

            // Ignores Level, which is always Level1 for plants. A strike takes 15 to 35 of the 100
            // points.
            case ParliamentHitPointsManager.HitPointType.Plant:
                HealthPoints = 100;
                HealthDecreasePerSecond = 5;
                StikeHealthDecrease = (int)(HealthPoints * Random.Range(0.15f, 0.35f));
                GainedPointsOnHeal = 35;
                break;
        }
        // Integer values become floats here. SetMaxHealthPoints also refills current health, so
        // the point starts at its new maximum.
        Point.Health.SetMaxHealthPoints(HealthPoints);
        Point.Health.SetDamagePerSecond(HealthDecreasePerSecond);
        Point.Health.SetStikeHealthDecrease(StikeHealthDecrease);

    }
}
