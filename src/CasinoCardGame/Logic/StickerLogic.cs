namespace CasinoCardGame.Logic
{
    using System.Collections.Generic;

    using CasinoCardGameServer.Serialization;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.Extensions;
    using ValviLix.UnityTimers;

    /// <summary>
    /// Shows a received sticker at the receiver's anchor for a while.
    /// </summary>
    public sealed class StickerLogic : MonoBehaviour
    {
        /// <summary>
        /// Seconds a sticker stays shown.
        /// </summary>
        [SerializeField]
        private float showTime = 3f;

        /// <summary>
        /// Anchors of the stickers by player id.
        /// </summary>
        private Dictionary<string, Transform> points = new Dictionary<string, Transform>();

        /// <summary>
        /// Sets the anchors of the stickers by player id.
        /// </summary>
        /// 
        /// <param name="points"> Anchors by player id. </param>
        public void SetPoints(Dictionary<string, Transform> points)
        {
            this.points = points;
        }

        /// <summary>
        /// Shows the sticker's image at its receiver's anchor, then removes it after the show
        /// time.
        /// </summary>
        /// 
        /// <param name="data"> Received sticker. </param>
        public void SendSticker(StickerData data)
        {
            Transform point;
            if (data == null || !points.TryGetValue(data.ReceiverId, out point) || point == null)
            {
                Debug.LogWarning("StickerLogic: no anchor for the sticker's receiver.");
                return;
            }

            var texture = new Texture2D(100, 100);
            texture.LoadImage(data.Sticker);

            var sticker = new GameObject("Sticker");
            sticker.transform.SetParent(point);
            sticker.transform.ResetLocal();
            sticker.AddComponent<Image>().sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            this.DelayedCall(showTime, () => Destroy(sticker));
        }
    }
}
