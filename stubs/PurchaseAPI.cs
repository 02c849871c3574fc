// Stand-in for the app store's purchase plug-in: no store is reached; a purchase answers unpaid unless a test's own call sets Paid.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class PurchaseAPI
{
	public delegate void BuyCompletedDelegate(bool success, string productId, string receipt, string paymentSignature);
	public BuyCompletedDelegate OnBuyCompleted;

	public bool Paid;

	private List<string> _productIds = new List<string>();

	public void Init(List<string> productIds, Action onInitialized)
	{
		_productIds = productIds;
		if (onInitialized != null)
		{
			onInitialized();
		}
	}

	public void Buy(string productId)
	{
		bool paid = Paid && _productIds.Contains(productId);
		string orderId = Guid.NewGuid().ToString("N");
		string receipt = paid ? "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + productId + "\"}" : string.Empty;
		// The App Store hands its receipt over in base64.
		if (GameModel.Instance.PlatformType == PlatformTypes.IOS)
		{
			receipt = Convert.ToBase64String(Encoding.UTF8.GetBytes(receipt));
		}
		Debug.Log("PurchaseAPI; Buy; productId = " + productId + ", paid = " + paid);
		if (OnBuyCompleted != null)
		{
			OnBuyCompleted(paid, productId, receipt, paid ? "signature-" + orderId : string.Empty);
		}
	}
}
