// Stand-in for the app store's purchase button and the store behind it: billing is not rebuilt
// here. The store answers unpaid; only a test's own call may set it to answer paid.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Purchasing
{
    public static class Store
    {
        public static bool AnswersPaid { get; set; }
    }

    // Sits beside a Button; a click asks the store and calls onPurchaseComplete or onPurchaseFailed.
    public class PurchaseButton : MonoBehaviour
    {
        public UnityEvent onPurchaseComplete = new UnityEvent();
        public UnityEvent onPurchaseFailed = new UnityEvent();

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(Purchase);
        }

        void Purchase()
        {
            if (Store.AnswersPaid) onPurchaseComplete.Invoke();
            else onPurchaseFailed.Invoke();
        }
    }
}
