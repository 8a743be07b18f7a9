/*
 * A sticker message: sender and receiver ids plus the sticker's raw bytes, stored as passed.
 */
namespace CasinoCardGameServer.Serialization {
    public sealed class StickerData {
        public readonly string SenderId = string.Empty;
        public readonly string ReceiverId = string.Empty;
        public readonly byte[] Sticker;

        public StickerData(string senderId, string receiverId, byte[] sticker) {
            SenderId = senderId;
            ReceiverId = receiverId;
            Sticker = sticker;
        }
    }
}
