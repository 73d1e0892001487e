using Services.VO;

namespace Evtelio.Model
{
    /// <summary>
    /// The product states the app acts on by name.
    /// </summary>
    public static class ProductState
    {
        /// <summary>
        /// The backend marks a video bought by the requesting user as STATE_BOUGHT.
        /// </summary>
        public const ProductVO.ProductState BOUGHT = ProductVO.ProductState.Bought;
    }
}
