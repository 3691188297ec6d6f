/*
 * Holds one joint for moment distribution, with its number, neighbouring joints and crossing
 * members converted from 1-based to 0-based.
 */
using AlgorithmUsingPostMethod;

namespace MomentDistrubutionMethod
{
    public class MDM_Joint
    {
        public int joNo;//关节号
        public int[] adjacentJos;//与当前节点相连所有节点的序号
        public int[] crossEles;//通过当前节点的所有单元编号
        public double rotateStiff;//当前节点的转动刚度
        /// <summary>
        /// Visit flag for the search in MDM.setSeqJo.
        /// </summary>
        public bool mark;//标记当前节点是否已经被计算过

        /// <summary>
        /// Sums the rotateStiff of each crossing member looked up in eles, so eles must be built
        /// first; MDM.release divides the unbalance by this total.
        /// </summary>
        public MDM_Joint(int joNo, int[] adjacentJos, int[] crossEles, MDM_Element[] eles)
        {
            this.joNo = joNo - 1;
            this.adjacentJos = new int[adjacentJos.Length];
            this.crossEles = new int[crossEles.Length];
            for (int i = 0; i < adjacentJos.Length; i++)
            {
                this.adjacentJos[i] = adjacentJos[i] - 1;
            }
            for (int i = 0; i < crossEles.Length; i++)
            {
                this.crossEles[i] = crossEles[i] - 1;
                rotateStiff += eles[crossEles[i] - 1].rotateStiff;
            }
            mark = false;
        }

        /// <summary>
        /// Takes the total stiffness as given; joNo is left at 0.
        /// </summary>
        public MDM_Joint(int[] adjacenetJos, int[] crossEles, double rotateStiff)
        {
            adjacentJos = new int[adjacenetJos.Length];
            this.crossEles = new int[crossEles.Length];
            for (int i = 0; i < adjacentJos.Length; i++)
            {
                adjacentJos[i] = adjacenetJos[i] - 1;
            }
            for (int i = 0; i < crossEles.Length; i++)
            {
                this.crossEles[i] = crossEles[i] - 1;
            }
            this.rotateStiff = rotateStiff;
        }
    }
}
