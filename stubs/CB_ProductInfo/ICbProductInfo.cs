// Stand-in for the maker's product-info library (CB_ProductInfo.dll): the interface through which
// the product-info host asks a plug-in for its records.
using System.Collections.Generic;

namespace CB_ProductInfo
{
    public interface ICbProductInfo
    {
        /// <summary>Records of the product, each a name and its values.</summary>
        IDictionary<string, string[]> ProductInfos(IDictionary<string, string[]> parameters);
    }
}
