/*
 * Shows one sticker with its sprite and price and buys it on click. The click reads the player's
 * points from the server. If they cover the price, the sticker is sent through GameController, the
 * price is deducted, and the new total is read again and displayed as PointsData. Otherwise a
 * choice window offers to open the shop.
 */
using CasinoCardGame.Data;
using CasinoCardGame.Data.Errors;
using CasinoCardGame.Data.Records;
using CasinoCardGame.Data.Tables;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Server;
using CasinoCardGame.View.Gui.Windows;
using ValviLix.UnityDatabase;
using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.Additions;
using UnityLibrary.Extensions;
using UnityLibrary.View;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class StickerViewer : BaseTargetViewer<StickersRecord>
	{
		public StickerViewer() {}

		[SerializeField] private Image image;
		[SerializeField] private Text text;

		/// <summary>
		/// Returns 0 when no sticker is shown.
		/// </summary>
		public int StickerId { get { return Target != null ? Target.Id : 0; } }

		public override void Show(StickersRecord target)
		{
			base.Show(target);

			if (Target == null)
				return;
			
			image.sprite = Target.Sprite;
			text.text = Target.Price.ToString ();
		}

		public void OnStickerButtonClicked()
		{
			if (Target == null)
				return;

			Singletone<ServerPlatform>.Instance.Points(
				(int points) => {
					if(points >= Target.Price)
					{
						// The sticker is sent without waiting for DecreasePoints, and errors from
						// each server call are written to the log.
						var gameController = FindObjectOfType<GameController>();
						if (gameController != null)
							gameController.SendSticker(Target.Id);
						
						Singletone<ServerPlatform>.Instance.DecreasePoints(Target.Price,
							() => Singletone<ServerPlatform>.Instance.Points(
								(int p) =>
								{
									Singletone<Displayer>.Instance.Display(new PointsViewer.PointsData(p));
								},
							(ServerError error) => Debug.LogError("Failed: " + error.Message)),
						(ServerError error) => Debug.LogError("Failed: " + error.Message));
					}
					else
					{
						//show window to buy points
						Singletone<Displayer>.Instance.Display(new ChoiceWindow.ChoiceData(PhraseId.InsufficientfundsMessage, PhraseId.YesPleaseButton, PhraseId.NoThanksButton, 
							() => {
								// The yes answer fills the shop with every ShopTable record when a
								// ShopWindow exists in the scene, then closes the choice window
								// either way. The no answer only closes it.
								var shopWindow = FindObjectOfType<ShopWindow>();
								if (shopWindow != null)
									shopWindow.Show(UDB.RuntimeInstance.GetTableDirectly<ShopTable>().Records);
								Singletone<Displayer>.Instance.Hide(typeof(ChoiceWindow.ChoiceData));
							},
							() =>
							{
								Singletone<Displayer>.Instance.Hide(typeof(ChoiceWindow.ChoiceData));
							}));
					}
				},
				(ServerError error) => Debug.LogError("Failed: " + error.Message));
		}
	}
}
