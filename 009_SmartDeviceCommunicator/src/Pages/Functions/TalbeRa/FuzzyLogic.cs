using System;

namespace Hart.Qualification
{
    /// <summary>
    /// Membership functions of the fuzzy sets: each gives a degree from 0 to 1 for an input value.
    /// </summary>
    public static class FuzzyMemberShip
    {
        public abstract class MembershipFunction
        {
            public abstract double OutValue(double x);
        }

        /// <summary>
        /// Low set: 1 up to a, falling linearly to 0 at b.
        /// </summary>
        public class MembershipLoFunction : MembershipFunction
        {
            private readonly double a, b;

            public MembershipLoFunction(double a, double b)
            {
                this.a = a;
                this.b = b;
            }

            public override double OutValue(double x)
            {
                if (x <= a) return 1;
                if (x >= b) return 0;
                return (b - x) / (b - a);
            }
        }

        /// <summary>
        /// Middle set: 0 at a, rising to 1 at b, falling to 0 at c.
        /// </summary>
        public class MembershipMidFunction : MembershipFunction
        {
            private readonly double a, b, c;

            public MembershipMidFunction(double a, double b, double c)
            {
                this.a = a;
                this.b = b;
                this.c = c;
            }

            public override double OutValue(double x)
            {
                if (x <= a || x >= c) return 0;
                if (x <= b) return (x - a) / (b - a);
                return (c - x) / (c - b);
            }
        }

        /// <summary>
        /// High set: 0 up to a, rising linearly to 1 at b.
        /// </summary>
        public class MembershipHiFunction : MembershipFunction
        {
            private readonly double a, b;

            public MembershipHiFunction(double a, double b)
            {
                this.a = a;
                this.b = b;
            }

            public override double OutValue(double x)
            {
                if (x <= a) return 0;
                if (x >= b) return 1;
                return (x - a) / (b - a);
            }
        }
    }

    /// <summary>
    /// Zero-order fuzzy inference: each rule [i, j] fires with the smaller membership of its two
    /// input sets and points at one singleton; the output is the mean of the singletons weighted
    /// by the rule strengths.
    /// </summary>
    public static class FuzzyLogic
    {
        public class OutputVariable
        {
            public readonly double[] Singletons;
            public readonly int[,] Rules;

            public OutputVariable(double[] Singletons, int[,] Rules)
            {
                this.Singletons = Singletons;
                this.Rules = Rules;
            }
        }

        public class FuzzyLogicEngine
        {
            private readonly FuzzyMemberShip.MembershipFunction[] Input1;
            private readonly FuzzyMemberShip.MembershipFunction[] Input2;

            /// <summary>
            /// One input: the rules have one column and the second input value is not used.
            /// </summary>
            public FuzzyLogicEngine(FuzzyMemberShip.MembershipFunction[] Input1)
            {
                this.Input1 = Input1;
            }

            public FuzzyLogicEngine(FuzzyMemberShip.MembershipFunction[] Input1, FuzzyMemberShip.MembershipFunction[] Input2)
            {
                this.Input1 = Input1;
                this.Input2 = Input2;
            }

            public double OutVariableCalculate(double x1, double x2, OutputVariable output)
            {
                double sum = 0;
                double weights = 0;

                for (int i = 0; i < Input1.Length; i++)
                {
                    double mu1 = Input1[i].OutValue(x1);

                    for (int j = 0; j < (Input2 == null ? 1 : Input2.Length); j++)
                    {
                        double strength = Input2 == null ? mu1 : Math.Min(mu1, Input2[j].OutValue(x2));

                        sum += strength * output.Singletons[output.Rules[i, j]];
                        weights += strength;
                    }
                }

                return weights > 0 ? sum / weights : 0;
            }
        }
    }
}
