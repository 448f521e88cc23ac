/*
 * Holds product settings as plain properties: a latest version number, two integer limits and a
 * save-model flag.
 */
namespace VelriLia.Common
{
    public class ProductInfo
    {
        private double lastVerNO;
        private int wordLimit;
        private int excelLimit;
        private bool isSaveModel;
        public double LastVerNO { get => lastVerNO; set => lastVerNO = value; }
        public int WordLimit { get => wordLimit; set => wordLimit = value; }
        public int ExcelLimit { get => excelLimit; set => excelLimit = value; }
        public bool IsSaveModel { get => isSaveModel; set => isSaveModel = value; }

        /// <summary>
        /// The parameterless form leaves LastVerNO at 0.0, both limits at 0 and IsSaveModel false.
        /// Callers then set values property by property instead of using the four-argument
        /// constructor.
        /// </summary>
        public ProductInfo()
        {
        }

        public ProductInfo(double lastVerNO, int wordLimit, int excelLimit, bool isSaveModel)
        {
            LastVerNO = lastVerNO;
            WordLimit = wordLimit;
            ExcelLimit = excelLimit;
            IsSaveModel = isSaveModel;
        }
    }
}
