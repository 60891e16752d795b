/*
 * Holds a product's id, title, price text and description, with helpers to format them, check the
 * id and read the numeric price.
 */
using UnityEngine;
using System;

/// <summary>
/// Fetched Information
/// </summary>
public class ProductInfo {
	
	/// <summary>
	/// Product Code
	/// </summary>
	public string productId = string.Empty;
	/// <summary>
	/// Localized Product Title
	/// </summary>
	public string title = string.Empty;
	/// <summary>
	/// Localized Price (e.g. "￥12300")
	/// </summary>
	public string price = string.Empty;
	/// <summary>
	/// Localized Description
	/// </summary>
	public string description = string.Empty;
	
	public ProductInfo() {
		
	}
	
	public ProductInfo(string productId, string title, string price, string description)
	{
		this.productId = productId;
		this.title = title;
		this.price = price;
		this.description = description;
	}
	
	public override string ToString ()
	{
		return string.Format("ProductInfo[productId:{0} title:{1} price:{2} description:{3}]", productId, title, price, description);
	}
	
	public bool IsValid ()
	{
		// Valid means only that the id is non-null and non-empty.
		return productId != null && productId != string.Empty;
	}

	public int GetPrice() {
		// Keeps only the characters Char.IsNumber accepts and parses them. For example, "￥12,300"
		// gives "12300" and then 12300, and "1.99" gives 199. Price text with no digits leaves an
		// empty string, on which Int32.Parse throws FormatException.
		string price = string.Empty;
		char[] strs = this.price.ToCharArray ();
		foreach (var str in strs) {
			if (Char.IsNumber (str)) {
				price += str;
			}
		}
		return Int32.Parse (price);
	}
}
