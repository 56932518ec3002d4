/*
 * Holds the static vehicle definitions of the game. DefineVehicles must run before any lookup: it
 * builds the enemy list and the Revs list, where each Rev after the first carries Conditions
 * naming earlier Revs with counts. Once all Revs are added, each Rev's Health is cut by
 * BridgesSettings.DecreaseRevolutionsPowerPercent and its condition events are subscribed, while
 * enemies stay as written. GetVehicleDefintion picks the list by VehicleType and returns the first
 * definition whose Name matches, or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class define some pre defined vehicles
/// </summary>
public class VehiclesDefinitions
{
    #region Special List Definitions

    /// <summary>
    /// Enemy definitions, filled by DefineVehicles and null until then.
    /// </summary>
    public static List<VehicleDefinition> EnemiesDefinition;
    /// <summary>
    /// Rev definitions, filled by DefineVehicles and null until then.
    /// </summary>
    public static List<VehicleDefinition> RevsDefinition;

    #endregion

    public static VehiclesDefinitions Instance;

    #region Main Vehicles Definitions
    /// <summary>
    /// Should be called beginning of game, and the game play start
    /// </summary>
    static public void DefineVehicles()
    {
		// Both lists are created anew on each call, so a repeat call replaces all earlier
		// definitions.
		EnemiesDefinition = new List<VehicleDefinition>();

		// Enemy entries rise step by step in Health (70 to 700), Attack, Mass and Drag, and they
		// get no Health reduction or condition subscription below.
		EnemiesDefinition.Add(new VehicleDefinition { IsEnemy = true,  Style = VehiclesManager.VehicleStyle.BigCar, Name = "Jeep", Models = new List<string> {"MilitaryCar" }, Count = 5, Health = 70, Attack= 25, Mass = 6000, Drag = 1.0f, Speed = 36f});
		EnemiesDefinition.Add(new VehicleDefinition { IsEnemy = true,  Name = "Hamer", Style = VehiclesManager.VehicleStyle.BigCar, Models = new List<string> { "Hummer" }, Count = 4, Health = 120, Attack= 45, Mass = 7000, Drag = 1.1f, Speed = 33f });
		EnemiesDefinition.Add(new VehicleDefinition { IsEnemy = true, Name = "BigCarCoverdWithCloth", Style = VehiclesManager.VehicleStyle.Truck, Models = new List<string> { "Soldiers Car With Cloth" }, Count = 4, Health = 180, Attack= 80, Mass = 8000, Drag = 1.2f, Speed = 26f});
		EnemiesDefinition.Add(new VehicleDefinition { IsEnemy = true, Name = "BigTruckHugeWheels", Style = VehiclesManager.VehicleStyle.Truck, Models = new List<string> { "SoldiersTruck" }, Count = 3, Health = 230, Attack= 105, Mass = 9000, Drag = 1.3f, Speed = 28f});
		// Entries without Style leave it at whatever VehicleDefinition gives by default.
		EnemiesDefinition.Add(new VehicleDefinition { IsEnemy = true, Name = "ArmedWithGun", Models = new List<string> { "MiletaryCarwithGun" }, Count = 3, Health = 320, Attack= 160, Mass = 10000, Drag = 1.4f, Speed = 29f});
		// This name repeats the entry above, so GetVehicleDefintion returns that 320-health entry
		// and never this one.
		EnemiesDefinition.Add(new VehicleDefinition { IsEnemy = true, Name = "ArmedWithGun",  Models = new List<string> { "Soldiers Carier" }, Count = 3, Health = 400, Attack= 200, Mass = 12000, Drag = 1.6f, Speed = 26f});
		EnemiesDefinition.Add(new VehicleDefinition { IsEnemy = true, Name = "SmallTankWithGuns",  Models = new List<string> { "Tank" }, Count = 2, Health = 500, Attack= 250, Mass = 16000, Drag = 2.0f, Speed = 24f});
		EnemiesDefinition.Add(new VehicleDefinition { IsEnemy = true, Name = "BigTankOneCanon",  Models = new List<string> { "Two Canon Tank" }, Count = 2, Health = 600, Attack= 300, Mass = 19000, Drag = 2.4f, Speed = 22f});
		EnemiesDefinition.Add(new VehicleDefinition { IsEnemy = true, Name = "VerBigTankMultiCanons",  Models = new List<string> { "Chain-Tank" }, Count = 2, Health = 700, Attack= 340, Mass = 22000, Drag = 2.8f, Speed = 20f});

		// Revs rise in Health, Attack, AddedPowerEachWhile and WaitTime while Count falls from
		// 1000 to 3; Hatchback alone has no Conditions.
		RevsDefinition = new List<VehicleDefinition>();
        RevsDefinition.Add(new VehicleDefinition
        {
            Name = "Hatchback",
            Style = VehiclesManager.VehicleStyle.SmallCar,
            Models = new List<string> { "Car 01" },
            AddedPowerEachWhile = 10,
            Count = 1000,
            Health = 50, Attack = 20, Mass = 6000, Drag = 1.0f, WaitTime = 5.0f,
			Speed = 34f
        });

        // Conditions name other Revs exactly as in their Name field, plus a count; Sedan lists
        // Hatchback with count 3.
        RevsDefinition.Add(new VehicleDefinition
        {
            Name = "Sedan",
            Style = VehiclesManager.VehicleStyle.SmallCar,
            Models = new List<string> { "Car 05", "Car 07" },
            AddedPowerEachWhile = 25,
            Count = 40,
            Health = 100, Mass = 5000, Drag = 1.0f, Attack = 40, WaitTime = 8.0f,
			Speed = 34f,
			Conditions = new List<VehicleDefinitionCondition> { new VehicleDefinitionCondition("Hatchback", 3) }
        });

        RevsDefinition.Add(new VehicleDefinition
        {
            Name = "4Wheeled",
            Style = VehiclesManager.VehicleStyle.BigCar,
            Models = new List<string> { "Car 09" },
            AddedPowerEachWhile = 40,
            Count = 32,
            Health = 150, Mass = 8000, Drag = 1.2f, Attack = 70, WaitTime = 15.0f,
			Speed = 34f,
			Conditions = new List<VehicleDefinitionCondition> { new VehicleDefinitionCondition("Hatchback", 5),
                                                               new VehicleDefinitionCondition("Sedan", 2) }
        });

        RevsDefinition.Add(new VehicleDefinition
        {
            Name = "BigArmed",
            Style = VehiclesManager.VehicleStyle.BigCar,
            Models = new List<string> { "Car 015" },
            AddedPowerEachWhile = 55,
            Count = 22,
            Health = 200, Mass = 10000, Drag = 1.4f, Attack = 90, WaitTime = 20.0f,
			Speed = 29f,
			Conditions = new List<VehicleDefinitionCondition> { new VehicleDefinitionCondition("Hatchback", 7),
                                                               new VehicleDefinitionCondition("Sedan", 4),
                                                               new VehicleDefinitionCondition("4Wheeled", 2) }
        });

        // MiddleTruck skips Sedan and 4Wheeled, listing only Hatchback and BigArmed counts.
        RevsDefinition.Add(new VehicleDefinition
        {
            Name = "MiddleTruck",
            Style = VehiclesManager.VehicleStyle.Truck,
            Models = new List<string> { "Car 012" },
            AddedPowerEachWhile = 70,
            Count = 14,
            Health = 250, Mass = 12000, Drag = 1.5f, Attack = 130, WaitTime = 25.0f,
			Speed = 29f,
			Conditions = new List<VehicleDefinitionCondition> { new VehicleDefinitionCondition("Hatchback", 10),
                                                               new VehicleDefinitionCondition("BigArmed", 5) }
        });

        RevsDefinition.Add(new VehicleDefinition
        {
            Name = "BigTruck",
            Style = VehiclesManager.VehicleStyle.Truck,
            Models = new List<string> { "Car 013" },
            AddedPowerEachWhile = 100,
            Count = 7,
            Health = 300, Mass = 14000, Drag = 1.8f, Attack = 170, WaitTime = 30.0f,
			Speed = 26f,
			Conditions = new List<VehicleDefinitionCondition> { new VehicleDefinitionCondition("MiddleTruck", 3),
                                                               new VehicleDefinitionCondition("Sedan", 10) }
        });

        RevsDefinition.Add(new VehicleDefinition
        {
            Name = "FireTruck",
            Style = VehiclesManager.VehicleStyle.Truck,
            Models = new List<string> { "FireTruck" },
            AddedPowerEachWhile = 140,
            Count = 5,
            Health = 350, Mass = 17000, Drag = 2.0f, Attack = 250, WaitTime = 35.0f,
			Speed = 29f,
			Conditions = new List<VehicleDefinitionCondition> { new VehicleDefinitionCondition("BigTruck", 2),
                                                               new VehicleDefinitionCondition("MiddleTruck", 4) }
        });

        // The last Rev has the most conditions: three earlier Revs with a count of 4 each.
        RevsDefinition.Add(new VehicleDefinition
        {
            Name = "Bus",
            Style = VehiclesManager.VehicleStyle.Bus,
            Models = new List<string> { "Car 014" },
            AddedPowerEachWhile = 200,
            Count = 3,
            Health = 400, Mass = 18000, Drag = 2.2f, Attack = 400, WaitTime = 40.0f,
			Speed = 26f,
			Conditions = new List<VehicleDefinitionCondition> { 
														new VehicleDefinitionCondition("FireTruck", 4),
														new VehicleDefinitionCondition("MiddleTruck", 4),
														new VehicleDefinitionCondition("BigTruck", 4)
			}
        });

        // Revs Definition: Decreases the all the Revs rev by developer settings
        foreach (VehicleDefinition Definition in RevsDefinition)
        {
            // The cast truncates toward zero after the percentage cut: with a 20 percent setting
            // Hatchback goes from 50 to 40, and with 15 percent the cut of 7.5 becomes 7, leaving
            // 43. A setting of 0 leaves Health unchanged.
            Definition.Health -= (int)(Definition.Health * BridgesSettings.DecreaseRevolutionsPowerPercent / 100f);
            // Subscription runs only after all eight Revs are in RevsDefinition, so every name a
            // condition uses is already present.
            Definition.SubscribeConditionsEvents();
        }
    }

    static public VehicleDefinition GetVehicleDefintion(string ToSearchName, VehiclesManager.VehicleType Type)
    {
        List<VehicleDefinition> DefinitionsList;
        // Any type other than Rev searches the enemy list.
        if (Type == VehiclesManager.VehicleType.Rev)
        {
            DefinitionsList = RevsDefinition;
        }
        else
        {
            DefinitionsList = EnemiesDefinition;
        }

        // Throws if DefineVehicles has not run, since the chosen list is still null.
        foreach (VehicleDefinition def in DefinitionsList)
        {
            // Ordinal, case-sensitive name match, and the first match wins.
            if (def.Name == ToSearchName)
                return def;
        }

        // Null when no definition in the chosen list has that name.
        return null;
    }
    #endregion Main Vehicles Definitions

    #region Tilties

    // When somone trigger new call
    public delegate void VehicleCall(VehicleDefinition Definition);
    #endregion Tilties
}
