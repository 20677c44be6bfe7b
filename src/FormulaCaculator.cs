/*
 * Evaluates level-based growth formulas on BigInteger coefficients. CalcFormulaVal selects a
 * formula by a numeric type code and returns zero for null args, too few args or an unknown code.
 */
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public class FormulaCaculator
    {
        public FormulaCaculator()
        {

        }

        /// <summary>
        /// 1 等差
        /// 2 等比
        /// 3 平方倒数
        /// 4 立方数列
        /// 7 arithmetic_geometric，等差等比组合
        /// </summary>
        /// <param name="type"></param>
        /// <param name="lvl"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static BigInteger CalcFormulaVal(int type, int lvl, BigInteger[] args)
        {
            if (args == null)
            {
                return 0;
            }

            BigInteger val = new BigInteger("0");
            switch (type)
            {
                case 1:
                    if (args.Length < 2)
                    {
                        return val;
                    }
                    // Linear: args {5, 3} with lvl 4 gives 4 × 3 + 5 = 17.
                    val = lvl * args[1] + args[0];
                    break;
                case 2:
                    if (args.Length < 3)
                    {
                        return val;
                    }

                    // Sums i × args[2] + args[1] for i from lvl - 1 down to 0, then adds args[0].
                    // Args {10, 2, 1} with lvl 3 gives 4 + 3 + 2 + 10 = 19, and lvl 0 or below
                    // gives args[0].
                    for (int i = lvl - 1; i >= 0; i--)
                    {
                        val += (i * args[2] + args[1]);
                    }

                    val += args[0];
                    break;
                case 3:
                    if (args.Length < 3)
                    {
                        return val;
                    }

                    // Type 3: ((lvl + 1)^args[1] + args[2]) * args[0], with the power taken
                    // exactly. With 2, 2, 1, lvl 2 gives (9 + 1) * 2 = 20.
                    val = (new BigInteger(System.Numerics.BigInteger.Pow(lvl + 1, int.Parse(args[1].ToString())).ToString()) + args[2]) * args[0];

                    break;
                case 4:
                    if (args.Length < 2)
                    {
                        return val;
                    }

                    for (int i = lvl; i >= 0; i--)
                    {
                        // Each term equals (i + 1)^4 - i^4, so the sum over i = 0..lvl collapses
                        // to (lvl + 1)^4 and the result is args[1] × (lvl + 1)^4 + args[0]; lvl 1
                        // gives 15 + 1 = 16. The long literals keep the cubes in long arithmetic.
                        var term = 4L * i * i * i + 6L * i * i + (4 * i) + 1;
                        val += (args[1] * new BigInteger(term.ToString()));
                    }

                    val += args[0];
                    break;
                case 7:
                    if (args.Length < 3)
                    {
                        return val;
                    }

                    // (lvl - 1)(lvl - 2) is a product of consecutive integers and so always even,
                    // which makes the division by 2 exact. Args {10, 3, 2} with lvl 4 gives 10 + 9
                    // + 6 = 25, and lvl 1 gives args[0].
                    val = args[0] + args[1] * (lvl - 1) + args[2] * ((lvl-1) * (lvl - 2)) / 2;
                    
                    break;

            }

            return val;
        }
    }
}
