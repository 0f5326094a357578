/*
 * Serializable data holders for purchase details; string fields start as empty rather than null,
 * and Ticket keeps its string private but still serialized.
 */
using System;

namespace CompleteProject
{
    [Serializable]
    public class PurchaseProduct
    {
        public string ProductId;
    }

    [Serializable]
    public class Receipt
    {
        public string Payload = string.Empty;
    }
    [Serializable]
    public class Payload
    {
        public string json = string.Empty;
        public string signature = string.Empty;
    }
    [Serializable]
    public class Json
    {
        public string purchaseToken = string.Empty;
        public string productId = string.Empty;
        public string orderId = string.Empty;
    }
    [Serializable]
    public struct Ticket
    {
        public Ticket(string data)
        {
            this.data = data;
        }

        /// <summary>
        /// SerializeField lets Unity serialize this private field; it is set only by the
        /// constructor and stays null otherwise.
        /// </summary>
        [UnityEngine.SerializeField] private string data;
    }
}
