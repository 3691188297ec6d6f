namespace AlgorithmUsingPostMethod
{
    /// <summary>
    /// 质量类型
    /// </summary>
    public class MassType
    {
        /// <summary>
        /// 0未知，1集中质量，2广义质量，3杆单元质量
        /// </summary>
        public int indx;
        /// <summary>
        /// 质量
        /// </summary>
        public double m;
        /// <summary>
        /// 其他参数
        /// </summary>
        public double[] otherParas;
        /// <summary>
        /// paras is stored as given, so the caller and this object share the same array.
        /// </summary>
        public MassType(int indx,double m, double[] paras)
        {
            this.indx = indx;
            this.m = m;
            otherParas = paras;
        }
    }
}
