/*
 * Displays one team. In multiplayer mode it fills one avatar image per player, using the team's
 * icon or a guest sprite. It then writes the localized team label followed by the team name, and
 * passes the team's pile to the pile viewer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using CasinoCardGame.Logic;
using CasinoCardGame.Logic.Team;
using CasinoCardGame.Logic.GameModes;
using UnityLibrary.View;
using UnityLibrary.Services;

namespace CasinoCardGame.View.Gui.Viewers
{
    public sealed class TeamViewer : BaseTargetViewer<ITeam>
    {
        [SerializeField] Text teamName;
        [SerializeField] Sprite guestIcon;

        [SerializeField] PileViewer pileViewer;
        [SerializeField] List<Image> players = new List<Image>();
        

        public override void Show(ITeam target)
        {
            base.Show(target);

            if (Target == null)
                return;

            // Avatars are set up only when the registered game mode is multiplayer. Other modes
            // leave the images as they are.
            if (Container.Get<IGameMode>() is MultiplayerGameMode)
            {
                for (int i = 0; i < Target.Players.Count(); i++)
                {
                    // ElementAtOrDefault returns null when the team has more players than image
                    // slots, so those extra players are skipped. For example, 3 players and 2
                    // images fill only the first two images.
                    Image currentImage = players.ElementAtOrDefault(i);
                    if (currentImage != null)
                    {
                        currentImage.enabled = true;
                        if (Target.Icons.ElementAtOrDefault(i) != null)
                        {
                            // Each call to Show builds a new sprite from the whole icon texture,
                            // with its pivot at the center.
                            currentImage.sprite = Sprite.Create(Target.Icons.ElementAtOrDefault(i), new Rect(0f, 0f, Target.Icons.ElementAtOrDefault(i).width, Target.Icons.ElementAtOrDefault(i).height), new Vector2(0.5f, 0.5f));
                        }
                        else
                        {
                            currentImage.enabled = true;
                            currentImage.sprite = guestIcon;
                        }
                    }
                }
            }

            TextController tController = FindObjectOfType<TextController>();
            if (tController != null && teamName != null)
            {
                // SetText runs first so the label holds its localized text. The team name is then
                // appended to that text instead of replacing it.
                tController.SetText(teamName);
                teamName.text += Target.Name;
            }

            // The pile viewer is optional. When it is missing, only the name and avatars are
            // shown.
            if (pileViewer != null)
                pileViewer.Show(Target.Pile);
        }

        public override void Hide()
        {
            if (pileViewer != null)
                pileViewer.Hide(); 

            base.Hide();
        }
    }
}
