/*
 * Plain data holder describing one store product: identifier, numeric and display price, currency,
 * location.
 */
using UnityEngine;

public class ProductInfo
{
    public string currency;
    public string displayPrice;
    public double price;
    public string location;
    public string productId;
}
