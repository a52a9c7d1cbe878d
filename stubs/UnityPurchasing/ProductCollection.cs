// Stand-in for Unity IAP (billing): the store's products, found by id.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		private List<Product> mProducts = new List<Product>();

		internal void Add(Product product)
		{
			mProducts.Add(product);
		}

		public Product WithID(string id)
		{
			return mProducts.Find(p => p.definition.storeSpecificId == id);
		}
	}
}
