/*
 * Declares a private mass and proportional position, both left at zero by its constructor.
 */
using UnityEngine;
using DG.Tweening;
namespace Database
{
    public class MemberBall
    {
        //质量
        float m;
        //比例位置
        float scaelPos;
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public MemberBall()
        {
        }
    }
}
