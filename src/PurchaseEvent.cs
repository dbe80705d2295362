/*
 * Event arguments that carry a single key, settable only by subclasses.
 */
namespace MyTrax
{
    public class PurchaseEvent : System.EventArgs
    {
        public PurchaseEvent(string key)
        {
            Key = key;
        }

        public string Key { get; protected set; }
    }
}
