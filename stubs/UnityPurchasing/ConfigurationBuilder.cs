// Stand-in for Unity IAP (billing): the list of products the game asks the store for.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public class ConfigurationBuilder
	{
		internal List<string> ProductIds = new List<string>();

		private ConfigurationBuilder()
		{
		}

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			ProductIds.Add(id);
			return this;
		}
	}
}
