using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

[Serializable]
public class PurchaseEvent : UnityEvent<Product, int>{}
[Serializable]
public class PurchaseFailureEvent : UnityEvent<Product, PurchaseFailureReason>{}
