using UnityEngine;

public static partial class Scenes
{
	// The market: the profile header, one card per pack of the store's Packs category (its amount
	// and a buy button), and the way back to main.
	static void Market()
	{
		Transform screen = Canvas("MarketCanvas");
		var market = Ui<MarketSceneManager>("MarketSceneManager", screen);
		Profile(screen);
		Pack(market, screen, "package1", "500");
		Pack(market, screen, "package2", "1500");
		Pack(market, screen, "package3", "3000");
		Pack(market, screen, "package4", "6000");
		Pack(market, screen, "package5_no_ads", "6000");
		Click("BackButton", screen, market.GoToMain);
	}

	static void Pack(MarketSceneManager market, Transform parent, string name, string amount)
	{
		var card = Ui<PackageContentPreview>(name, parent);
		card.AmountText = Label(name + "Amount", card.transform);
		card.AmountText.text = amount;
		Click(name + "Buy", card.transform, () => market.BuyPack(name));
	}

}
