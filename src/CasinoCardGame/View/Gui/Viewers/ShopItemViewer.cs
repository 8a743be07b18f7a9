/*
 * Shows one ShopRecord as a coin pack and runs its purchase through OpenIABLogic. The buy button
 * subscribes OnPurchase before calling BuyCoins, and OnPurchase unsubscribes itself, so each click
 * expects one Purchase callback. On success the server points are raised by the pack's Points,
 * read back and shown through the scene's PointsViewer.
 */
using CasinoCardGame.Data.Records;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Server;
using CasinoCardGame.View.Gui.Windows;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.View;
using CasinoCardGame.Data.Errors;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class ShopItemViewer : BaseTargetViewer<ShopRecord>
	{
		[SerializeField] private Text pointsText;
		[SerializeField] private Image coinImage;
		[SerializeField] private Text priceText;

		private OpenIABLogic openIABLogic;

		public override void Show(ShopRecord target)
		{	
			if (openIABLogic == null) {
				// Found on the first Show and reused afterwards.
				openIABLogic = (OpenIABLogic)FindObjectOfType(typeof(OpenIABLogic));
			}

			base.Show(target);

			if (Target == null)
				return;

			var tc = FindObjectOfType<TextController>();

			if (tc == null)
				return;
			
			tc.SetText(pointsText);
			// The points go before the label text and the price goes after it with two decimal
			// places, so a price of 1.5 shows as "1.50".
			pointsText.text = String.Format("{0} {1}", Target.Points, pointsText.text);
			coinImage.sprite = Target.CoinSprite;
			tc.SetText(priceText);
			priceText.text = String.Format("{0} {1}", priceText.text, Target.Price.ToString("N2"));
		}

		public void OnBuyButtonClicked()
		{
			if (Target == null)
				return;

			openIABLogic.Purchase += OnPurchase;
			openIABLogic.BuyCoins(Target.Points);
		}

		private void OnPurchase (bool success)
		{
			if (success)
			{
				Singletone<ServerPlatform>.Instance.IncreasePoints(Target.Points, 
					() => Singletone<ServerPlatform>.Instance.Points(
						(int p) => FindObjectOfType<PointsViewer>().Show(new PointsViewer.PointsData(p)),
						(ServerError error) => Debug.LogError("Failed: " + error.Message)), 
					(ServerError error) => Debug.LogError("Failed: " + error.Message));
				
			} else {
				Debug.LogError("ShopItemViewer: purchase failed!");
			}
			openIABLogic.Purchase -= OnPurchase;
		}
	}
}
