/*
 * Holds a user id and an invited flag for one entry. The flag starts false, and each
 * InviteActivity call flips it.
 */
using UnityEngine;

namespace CasinoCardGame.View.Gui.Viewers
{
	public sealed class InvitationData : MonoBehaviour
	{
		private bool invited = false;
		private string userId = string.Empty;

		public void SetInvitaionData (string userId)
		{
			this.userId = userId;
		}

		public string UserId { get { return userId; } }

		public bool Invited { get { return invited; } }

		public void InviteActivity ()
		{
			invited = !invited;
		}
	}
}
