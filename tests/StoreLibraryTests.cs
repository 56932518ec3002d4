/*
 * Each fact calls Session.Boot so the game has started, builds its own currencies, items, rewards,
 * gates, missions or levels, changes balances through Inventory.Increase, Buy, Give or Purchase,
 * and asserts on balances and on open, completed or equipped states. The facts share only the
 * booted session and the library's registries, and the assembly turns off parallel runs, so their
 * order does not matter.
 */
using System.Collections.Generic;
using UnityModules.Core;
using Xunit;

// The level-up and store library as a caller uses it. Its registries are static and the game's own
// store lives in the same process, so every name here is this file's own.
public class StoreLibraryTests
{
	[Fact]
	public void AMissionGivesItsRewardOnce()
	{
		// The mission watches the gems balance against a target of 100 and pays 50 coins through
		// its one reward.
		Session.Boot();
		var gems = new VirtualCurrency("lib_mission_gems");
		var coins = new VirtualCurrency("lib_mission_coins");
		var reward = new VirtualCurrencyReward("lib_mission_reward", coins, 50);
		var mission = new CurrencyBalanceMission("lib_mission", new List<Reward> { reward }, gems, 100);

		// 99 gems is one short of the 100 target, so the next check must still say not completed.
		gems.Inventory.Increase(99);
		Assert.False(mission.IsCompleted());
		gems.Inventory.Increase(1);
		// At exactly 100 the mission reads completed, and the 50 coins are already paid with no
		// explicit Give.
		Assert.True(mission.IsCompleted());
		Assert.Equal(50, coins.Inventory.GetBalance());

		// The schedule (any time, once) allows no second completion or reward.
		gems.Inventory.Increase(100);
		mission.Complete();
		reward.Give();
		// After one completion the mission is no longer available, and the coin balance shows the
		// extra Complete and Give added nothing.
		Assert.False(mission.IsAvailable());
		Assert.Equal(50, coins.Inventory.GetBalance());
	}

	/// <summary>
	/// The purchasable gate opens only once its item is bought; the AND and OR lists combine it
	/// with a schedule gate and a container completion gate.
	/// </summary>
	[Fact]
	public void GatesOpenByTheirRules()
	{
		Session.Boot();
		var coins = new VirtualCurrency("lib_gate_coins");
		var item = new LifeTime("lib_gate_item");
		item.AddPrice(coins, 30);
		var purchasable = new PurchasableGate("lib_gate_purchasable", item);
		var schedule = new ScheduleGate("lib_gate_schedule", Schedule.AnyTimeOnce());
		var container = new Container("lib_gate_container");
		var completion = new ContainerCompletionGate("lib_gate_completion", container);
		var and = new GatesListAND("lib_gate_and", new List<Gate> { purchasable, schedule });
		var or = new GatesListOR("lib_gate_or", new List<Gate> { purchasable, completion });

		// A balance short of the price buys nothing.
		coins.Inventory.Increase(29);
		// With 29 coins against a price of 30, Purchase must leave both the coin and item balances
		// untouched.
		purchasable.Purchase();
		Assert.False(purchasable.IsOpen());
		Assert.Equal(29, coins.Inventory.GetBalance());
		Assert.Equal(0, item.Inventory.GetBalance());

		coins.Inventory.Increase(1);
		// With 30 coins the purchase takes the whole price: 30 − 30 = 0 coins, and the item
		// balance goes from 0 to 1.
		purchasable.Purchase();
		Assert.True(purchasable.IsOpen());
		Assert.Equal(0, coins.Inventory.GetBalance());
		Assert.Equal(1, item.Inventory.GetBalance());
		// The OR list opens on its purchasable member alone, while the AND list waits for the
		// schedule gate as well.
		Assert.True(or.IsOpen());
		Assert.False(and.IsOpen());

		schedule.Open();
		Assert.True(and.IsOpen());
		// An any-time-once schedule refuses a second open after the first.
		Assert.False(schedule.CanOpen());

		// The completion gate reads the container's flag when asked: false keeps it closed, true
		// opens it.
		container.SetCompleted(false);
		Assert.False(completion.IsOpen());
		container.SetCompleted(true);
		Assert.True(completion.IsOpen());
	}

	[Fact]
	public void ALevelKeepsItsScoresRecordsByType()
	{
		Session.Boot();
		var coins = new VirtualCurrency("lib_score_coins");
		Score points = new ScoreTemplate(ScoreType.MoreIsBetter, 0).Clone("lib_score_points");
		Score time = new ScoreTemplate(ScoreType.LowerIsBetter, 0).Clone("lib_score_time");
		var level = new Level("lib_score_level");
		level.AddScore(points);
		level.AddScore(time);
		var reward = new VirtualCurrencyReward("lib_score_reward", coins, 10);
		// The record mission watches the points score against 10 and pays 10 coins once.
		level.AddMission(new RecordMission("lib_score_mission", new List<Reward> { reward }, points, 10));

		// Each run: points, time; the record mission wants 10 points or more.
		foreach (var run in new[] { (8f, 40f, 8f, 40f, 0), (12f, 30f, 12f, 30f, 10), (20f, 50f, 20f, 30f, 10), (5f, 20f, 20f, 20f, 10) })
		{
			// Each tuple is points, time, expected points record, expected time record, expected
			// coins. Traced: 8/40 sets records 8 and 40, below 10 so no coins; 12/30 raises points
			// to 12, lowers time to 30 and pays 10; 20/50 raises points to 20, keeps time at 30
			// and pays nothing more; 5/20 keeps 20 points and lowers time to 20.
			level.Start();
			points.Set(run.Item1);
			time.Set(run.Item2);
			level.End(true);
			Assert.Equal(run.Item3, points.Record);
			Assert.Equal(run.Item4, time.Record);
			Assert.Equal(run.Item5, coins.Inventory.GetBalance());
		}
		// All four ends were passed true, so each counts as a completion.
		Assert.Equal(4, level.GetTimesCompleted());

		// A run's time is kept as its completion times.
		level.Start();
		// 2.5 s of engine time reads back as 2 for both slowest and last; the four runs above
		// advance no frames between Start and End.
		Session.Run(2.5f);
		level.End(true);
		Assert.Equal((2, 2), (level.GetSlowestCompletionTime(), level.GetLastCompletionTime()));
	}

	[Fact]
	public void ASequenceRewardGivesItsChildrenInTurn()
	{
		Session.Boot();
		var coins = new VirtualCurrency("lib_sequence_coins");
		var sequence = new SequenceReward("lib_sequence", new List<Reward> {
			new VirtualCurrencyReward("lib_sequence_1", coins, 1), new VirtualCurrencyReward("lib_sequence_2", coins, 10) }, false);
		// The children pay 1 then 10; with false as the last argument the third Give adds nothing,
		// so the balance ends at 11.
		sequence.Give();
		sequence.Give();
		sequence.Give();
		Assert.Equal(11, coins.Inventory.GetBalance());
	}

	[Fact]
	public void EquippablesBoughtWithCurrencyEquipByTheirCategorysMode()
	{
		Session.Boot();
		var coins = new VirtualCurrency("lib_equip_coins");
		// Every item costs 10 coins and belongs to the given category, or to none for the car.
		Equippable Item(string name, Category category)
		{
			var e = new Equippable("lib_equip_" + name, false);
			e.SetCategory(category);
			e.AddPrice(coins, 10);
			return e;
		}
		var hats = new Category("lib_equip_hats", EquipModeType.Category);
		var pins = new Category("lib_equip_pins", EquipModeType.Manual);
		var wheels = new Category("lib_equip_wheels", EquipModeType.Parent);
		Equippable cap = Item("cap", hats), helmet = Item("helmet", hats), pin = Item("pin", pins), badge = Item("badge", pins);
		Equippable car = Item("car", null), small = Item("small", wheels), big = Item("big", wheels);
		car.DefineSubEquippable(small);
		car.DefineSubEquippable(big);

		// With no coins the buy fails, and an item not owned cannot be equipped.
		cap.Buy();
		Assert.Equal(0, cap.Inventory.GetBalance());
		Assert.False(cap.Equip());

		// Seven items at 10 coins each take exactly the 70 given, leaving 0.
		coins.Inventory.Increase(70);
		foreach (Equippable e in new[] { cap, helmet, pin, badge, car, small, big }) e.Buy();
		Assert.Equal(0, coins.Inventory.GetBalance());

		// Category: one per category.
		Assert.True(cap.Equip());
		Assert.True(helmet.Equip());
		// Equipping the helmet took the cap off, as both share the hats category.
		Assert.False(cap.IsEquipped());
		// Manual: each on its own.
		Assert.True(pin.Equip());
		Assert.True(badge.Equip());
		Assert.True(pin.IsEquipped());
		// Parent: one per category on each parent.
		Assert.True(small.Equip(car));
		Assert.True(big.Equip(car));
		Assert.False(small.IsEquipped(car));
		Assert.True(big.IsEquipped(car));

		// A category's unequip is kept, as its equip is.
		Assert.True(helmet.Unequip());
		// Built afresh under the same names, the helmet must read back the unequip stored by the
		// first object.
		var helmetAgain = new Equippable("lib_equip_helmet", false);
		helmetAgain.SetCategory(new Category("lib_equip_hats", EquipModeType.Category));
		Assert.False(helmetAgain.IsEquipped());
	}

	[Fact]
	public void AnInstanceIsEquippedToOneParentAtATime()
	{
		Session.Boot();
		// The true argument gives wheels separate instances, each of which can sit on one parent.
		var wheels = new Equippable("lib_instance_wheels", true);
		var car = new Equippable("lib_instance_car", false);
		var van = new Equippable("lib_instance_van", false);
		var turbo = new UpgradeVG("lib_instance_turbo", false, null);
		car.DefineSubEquippable(wheels);
		van.DefineSubEquippable(wheels);
		car.DefineUpgrade(turbo);
		car.Give();
		van.Give();
		wheels.Give();
		// Instances dropped by ClearInstances are rebuilt, the new one besides.
		wheels.ClearInstances();
		wheels.Give();
		// The instance dropped by the clear comes back alongside the newly given one, so there are
		// 2.
		Assert.Equal(2, wheels.GetInstances().Count);

		var parents = new List<PurchasableVirtualItem>();
		Events.ItemEquipped seen = (item, parent) => parents.Add(parent);
		Events.OnItemEquipped += seen;
		try
		{
			EquippableInstance wheel = wheels.GetInstances()[0];
			Assert.True(wheel.Equip(car));
			// Equipping to the van moves the instance off the car; the event sees car then van,
			// and Unequip raises no further equipped event.
			Assert.True(wheel.Equip(van));
			Assert.False(wheel.IsEquipped(car));
			Assert.True(wheel.Unequip());
			Assert.Equal(new PurchasableVirtualItem[] { car, van }, parents);
		}
		finally { Events.OnItemEquipped -= seen; }

		// Asking for sub-equippables and upgrades leaves the sub-equippables as they are.
		Assert.Equal(2, car.GetSubEquippablesAndUpgrades(null).Count);
		Assert.Equal(2, car.GetSubEquippablesAndUpgrades(null).Count);
		// The turbo, defined as an upgrade, counts in the combined list but never becomes a
		// sub-equippable.
		Assert.False(car.hasSubEquippable(turbo));
	}

	[Fact]
	public void AnUpgradeNeedsItsPreviousOne()
	{
		Session.Boot();
		var coins = new VirtualCurrency("lib_upgrade_coins");
		var engine = new Equippable("lib_upgrade_engine", false);
		var first = new UpgradeVG("lib_upgrade_1", false, null);
		// The second upgrade names the first as its previous one; each costs 10 and the engine
		// holds both.
		var second = new UpgradeVG("lib_upgrade_2", false, first);
		engine.DefineUpgrade(first);
		engine.DefineUpgrade(second);
		first.AddPrice(coins, 10);
		second.AddPrice(coins, 10);
		coins.Inventory.Increase(20);

		// Buying the second before the first is refused: no item, and all 20 coins stay.
		second.Buy();
		Assert.Equal(0, second.Inventory.GetBalance());
		Assert.Equal(20, coins.Inventory.GetBalance());

		// Bought in order, the two upgrades take 10 + 10 = 20 coins, leaving 0.
		first.Buy();
		second.Buy();
		Assert.Equal(1, second.Inventory.GetBalance());
		Assert.Equal(0, coins.Inventory.GetBalance());
	}
}
