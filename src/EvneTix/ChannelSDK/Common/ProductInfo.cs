/*
 * Stores a product's id, name, description and price as strings. They are set once in the
 * constructor and exposed only through getter methods, so an instance never changes after it is
 * built.
 */
namespace EvneTix.ChannelSDK.Common
{
    /// <summary>
    /// iOS Android 共用商品信息
    /// </summary>
    public class ProductInfo
    {
        /// <summary>
        /// 商品id（添加商品列表时使用）
        /// </summary>
        private string ProductID;
        /// <summary>
        /// 商品名称
        /// </summary>
        private string ProductName;
        /// <summary>
        /// 商品描述
        /// </summary>
        private string ProductDes;
        /// <summary>
        /// 商品价格（ios 美元计价）
        /// </summary>
        private string ProductPrice;

        /// <summary>
        /// The arguments are stored in the order id, name, description, price. Swapping two of them
        /// still compiles, since all are strings, but mislabels the product.
        /// </summary>
        public ProductInfo(string _id, string _name, string _Des, string _Price)
        {
            this.ProductID = _id;
            this.ProductName = _name;
            this.ProductDes = _Des;
            this.ProductPrice = _Price;
        }

        public string getProductID()
        {
            return ProductID;
        }

        public string getProductName()
        {
            return ProductName;
        }

        public string getProductDes()
        {
            return ProductDes;
        }
        public string getProductPrice()
        {
            return ProductPrice;
        }
    }
}
