// Stand-in for the app store billing service behind IAPManager: it registers the products and
// answers every purchase unpaid. Only test code may set PaidForTests to have purchases of
// registered products answered paid.
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public static class AppStore
    {
        public static bool PaidForTests;

        public static readonly List<string> Products = new List<string>();

        public static void RegisterProduct(string productId)
        {
            if (!Products.Contains(productId))
                Products.Add(productId);
        }

        public static bool Purchase(string productId)
        {
            bool paid = PaidForTests && Products.Contains(productId);
            Debug.Log("App store: purchase of " + productId + (paid ? " paid" : " not paid"));
            return paid;
        }
    }
}
