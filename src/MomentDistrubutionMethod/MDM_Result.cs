/*
 * Records one distributed or carried-over moment: the joint and the member, both 0-based, and its
 * value; ToString prints the numbers 1-based.
 */
namespace MomentDistrubutionMethod
{
    public class MDM_Result
    {
        //节点编号
        public int joNo;
        //杆件编号
        public int elemNo;
        //分配后的弯矩值
        public double value;

        public MDM_Result(int joNo, int elemNo, double value)
        {
            this.joNo = joNo;
            this.elemNo = elemNo;
            this.value = value;
        }

        public override string ToString()
        {
            string str = (elemNo + 1) + "号杆" + (joNo + 1) + "号点：" + value;
            return str;
        }
    }
}
