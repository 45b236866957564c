/*
 * Computes the PID tuning multipliers KpMul and TiMul for one tuning step using two fuzzy
 * evaluations. The first maps speed onto an error threshold and an overshoot threshold. Those
 * thresholds then scale the membership sets of a second, two-input evaluation over MaxError and
 * MaxOvsh. That evaluation's rule tables depend on the stability class and on two flags the caller
 * passes by ref. The flags are only ever set to true here, so a condition once reached stays
 * reached for later calls made with the same variables. All tables and engines are rebuilt on each
 * call.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Java.Lang;
using Xamarin.Forms;
using Hart;
using Hart.TalbeRa;
using Hart.Qualification;

namespace SmartDeviceCommunicator.Pages.Functions.TalbeRa
{
    public class TuningFuzzyLogic
    {
        private enum MN
        {
            A,
            B,
            C,
            D,
            E,
            F,
            G,
            H
        }


        /// <summary>
        /// Results of the last call. Both are forced to 1 when the step is judged sufficient.
        /// </summary>
        public double KpMul;
        public double TiMul;

        private double ErrorTreshold;
        private double OvshTreshold;
        private FuzzyLogic.OutputVariable KpMulFuzzy;
        private FuzzyLogic.OutputVariable TiMulFuzzy;
        private FuzzyLogic.OutputVariable ErrorTresholdFuzzy;
        private FuzzyLogic.OutputVariable OvshTresholdFuzzy;

        /// <summary>
        /// The row is the error membership and the column the overshoot membership. Each entry
        /// indexes the matching singleton array.
        /// </summary>
        private int[,] KpRulesBase;
        private int[,] TiRulesBase;
        /// <summary>
        /// Single-column tables in which speed membership i selects threshold singleton i.
        /// </summary>
        private int[,] ErrorTresholdRulesBase;
        private int[,] OvshTresholdRulesBase;

        private double[] KpSignetonValues;
        private double[] TiSignetonValues;

        private double[] ErrorTresholdSignetonValues;
        private double[] OvshTresholdSignetonValues;

        private FuzzyMemberShip.MembershipFunction[] OvshMembers;
        private FuzzyMemberShip.MembershipFunction[] ErrorMembers;
        private FuzzyMemberShip.MembershipFunction[] SpeedMembers;



        private FuzzyLogic.FuzzyLogicEngine FuzzyLogic;

        public TuningFuzzyLogic()
        {
        }

        /// <summary>
        /// Returns true only for a stable loop whose error and overshoot each score above 0.1 in
        /// their low sets.
        /// </summary>
        public bool TuningStepCalculate(AutoTuning.Stability stability, double speed, double MaxError, double AvgStepGainError, double MaxOvsh, double MaxLocalAvgOvsh, ref bool OvershootTiAchieved, ref bool NonstableGainAchieved)
        {

            bool TunningIsSufficient = false;


            // Speed sets use breakpoints at 0, 100 and 200. Higher speed memberships select larger
            // thresholds: 1.2, 1.8, 3.5 for error and 5, 8, 18 for overshoot.
            SpeedMembers = new FuzzyMemberShip.MembershipFunction[]
            {
                new FuzzyMemberShip.MembershipLoFunction(0,100),
                new FuzzyMemberShip.MembershipMidFunction(0,100,200),
                new FuzzyMemberShip.MembershipHiFunction(100,200)
            };
            
            ErrorTresholdRulesBase = new int[SpeedMembers.Length, 1];
            OvshTresholdRulesBase = new int[SpeedMembers.Length, 1];

            ErrorTresholdRulesBase[0, 0] = 0;
            ErrorTresholdRulesBase[1, 0] = 1;
            ErrorTresholdRulesBase[2, 0] = 2;

            OvshTresholdRulesBase[0, 0] = 0;
            OvshTresholdRulesBase[1, 0] = 1;
            OvshTresholdRulesBase[2, 0] = 2;

            OvshTresholdSignetonValues = new double[3];
            ErrorTresholdSignetonValues = new double[3];

            OvshTresholdSignetonValues[0] = 5;
            OvshTresholdSignetonValues[1] = 8;
            OvshTresholdSignetonValues[2] = 18;

            ErrorTresholdSignetonValues[0] = 1.2;
            ErrorTresholdSignetonValues[1] = 1.8;
            ErrorTresholdSignetonValues[2] = 3.5;

            FuzzyLogic = new FuzzyLogic.FuzzyLogicEngine(
                SpeedMembers);

            ErrorTresholdFuzzy = new FuzzyLogic.OutputVariable(
                ErrorTresholdSignetonValues,
                ErrorTresholdRulesBase);

            OvshTresholdFuzzy = new FuzzyLogic.OutputVariable(
                OvshTresholdSignetonValues,
                OvshTresholdRulesBase);


            // The second input is 0, because this engine was built with speed sets only.
            ErrorTreshold = FuzzyLogic.OutVariableCalculate(speed,0,ErrorTresholdFuzzy);
            OvshTreshold = FuzzyLogic.OutVariableCalculate(speed,0, OvshTresholdFuzzy);

            // Once set, this flag stops Kp from rising in later stable steps.
            if (stability != AutoTuning.Stability.Stable) NonstableGainAchieved = true;

            if (stability == AutoTuning.Stability.Stable)
            {

                // Example with thresholds 1.8 and 8: MaxOvsh 10 with MaxError 3 (below 3.6)
                // qualifies. MaxOvsh 10 with MaxError 4 qualifies only if AvgStepGainError is
                // below -0.45. MaxOvsh 17 qualifies alone. Otherwise MaxOvsh becomes 0 for the
                // rest of the call, so the second evaluation sees no overshoot.
                if (MaxOvsh > OvshTreshold && (MaxError < 2 * ErrorTreshold || AvgStepGainError < -0.25 * ErrorTreshold))
                {
                    OvershootTiAchieved = true;
                }
                else if (MaxOvsh > 2 * OvshTreshold)
                {
                    OvershootTiAchieved = true;

                }
                else { MaxOvsh = 0;}
                
            }


            bool NonTargetTuning = !NonstableGainAchieved;
            bool OvershottingTuning = !OvershootTiAchieved;




            // Built on breakpoints 0, T and 2T, where T is the threshold, following the same
            // pattern as the speed sets.
            ErrorMembers = new FuzzyMemberShip.MembershipFunction[]
            {
                new FuzzyMemberShip.MembershipLoFunction(0,ErrorTreshold),
                new FuzzyMemberShip.MembershipMidFunction(0,ErrorTreshold, 2 * ErrorTreshold),
                new FuzzyMemberShip.MembershipHiFunction(ErrorTreshold,2 * ErrorTreshold)
            };


            OvshMembers = new FuzzyMemberShip.MembershipFunction[]
            {
                new FuzzyMemberShip.MembershipLoFunction(0, OvshTreshold),
                new FuzzyMemberShip.MembershipMidFunction(0, OvshTreshold, 2 * OvshTreshold),
                new FuzzyMemberShip.MembershipHiFunction(OvshTreshold, 2 * OvshTreshold)
            };
            
            KpRulesBase = new int[ErrorMembers.Length, OvshMembers.Length];
            TiRulesBase = new int[ErrorMembers.Length, OvshMembers.Length];
 


            // Low error keeps Kp at 1.0. Medium and high error raise it to 1.2 and 1.5 until a
            // non-stable step has been seen, and to 1.0 after that.
            if (stability == AutoTuning.Stability.Stable)
            {
                KpRulesBase[0, 0] = 1;
                KpRulesBase[0, 1] = 1;
                KpRulesBase[0, 2] = 1;

                if (NonTargetTuning)
                {
                    KpRulesBase[1, 0] = 2;
                    KpRulesBase[1, 1] = 2;
                    KpRulesBase[1, 2] = 2;

                    KpRulesBase[2, 0] = 3;
                    KpRulesBase[2, 1] = 3;
                    KpRulesBase[2, 2] = 3;
                }
                else
                {
                    KpRulesBase[1, 0] = 1;
                    KpRulesBase[1, 1] = 1;
                    KpRulesBase[1, 2] = 1;

                    KpRulesBase[2, 0] = 1;
                    KpRulesBase[2, 1] = 1;
                    KpRulesBase[2, 2] = 1;
                }


                // With low error, Ti rises with overshoot: 1.0, 1.4, 1.8. Until overshoot has been
                // reached, medium error with low overshoot and all high error map to 0.6;
                // afterwards they map to 1.0.
                TiRulesBase[0, 0] = 1;
                TiRulesBase[0, 1] = 2;
                TiRulesBase[0, 2] = 3;

                if (OvershottingTuning)
                {
                    TiRulesBase[1, 0] = 0;

                    TiRulesBase[2, 0] = 0;
                    TiRulesBase[2, 1] = 0;
                    TiRulesBase[2, 2] = 0;
                }
                else
                {
                    TiRulesBase[1, 0] = 1;

                    TiRulesBase[2, 0] = 1;
                    TiRulesBase[2, 1] = 1;
                    TiRulesBase[2, 2] = 1;
                }

                TiRulesBase[1, 1] = 2;
                TiRulesBase[1, 2] = 2;
            }
            else if (stability == AutoTuning.Stability.Limit)
            {
                // Kp drops to 0.7 only for low error. Ti follows error alone: 1.4, 1.0 and 0.6 for
                // low, medium and high.
                KpRulesBase[0, 0] = 0;
                KpRulesBase[0, 1] = 0;
                KpRulesBase[0, 2] = 0;

                KpRulesBase[1, 0] = 1;
                KpRulesBase[1, 1] = 1;
                KpRulesBase[1, 2] = 1;

                KpRulesBase[2, 0] = 1;
                KpRulesBase[2, 1] = 1;
                KpRulesBase[2, 2] = 1;


                TiRulesBase[0, 0] = 2;
                TiRulesBase[0, 1] = 2;
                TiRulesBase[0, 2] = 2;

                TiRulesBase[1, 0] = 1;
                TiRulesBase[1, 1] = 1;
                TiRulesBase[1, 2] = 1;

                TiRulesBase[2, 0] = 0;
                TiRulesBase[2, 1] = 0;
                TiRulesBase[2, 2] = 0;
            }
            else
            {
                // Every rule points at Kp 0.7 and Ti 1.0, whatever the error and overshoot.
                KpRulesBase[0, 0] = 0;
                KpRulesBase[0, 1] = 0;
                KpRulesBase[0, 2] = 0;

                KpRulesBase[1, 0] = 0;
                KpRulesBase[1, 1] = 0;
                KpRulesBase[1, 2] = 0;

                KpRulesBase[2, 0] = 0;
                KpRulesBase[2, 1] = 0;
                KpRulesBase[2, 2] = 0;

                TiRulesBase[0, 0] = 1;
                TiRulesBase[0, 1] = 1;
                TiRulesBase[0, 2] = 1;

                TiRulesBase[1, 0] = 1;
                TiRulesBase[1, 1] = 1;
                TiRulesBase[1, 2] = 1;

                TiRulesBase[2, 0] = 1;
                TiRulesBase[2, 1] = 1;
                TiRulesBase[2, 2] = 1;


            }


            KpSignetonValues = new double[4];
            TiSignetonValues = new double[4];

            // Float literals widen into these double arrays, so 0.7f is held as 0.699999988 rather
            // than 0.7.
            KpSignetonValues[0] = 0.7f;
            KpSignetonValues[1] = 1.0f;
            KpSignetonValues[2] = 1.2f;
            KpSignetonValues[3] = 1.5f;

            TiSignetonValues[0] = 0.6f;
            TiSignetonValues[1] = 1.0f;
            TiSignetonValues[2] = 1.4f;
            TiSignetonValues[3] = 1.8f;




            FuzzyLogic = new FuzzyLogic.FuzzyLogicEngine(
                    ErrorMembers,
                    OvshMembers);


            KpMulFuzzy = new FuzzyLogic.OutputVariable(
                KpSignetonValues,
                KpRulesBase);

            TiMulFuzzy = new FuzzyLogic.OutputVariable(
                TiSignetonValues,
                TiRulesBase);

            KpMul = FuzzyLogic.OutVariableCalculate(MaxError, MaxOvsh, KpMulFuzzy);
            TiMul = FuzzyLogic.OutVariableCalculate(MaxError, MaxOvsh, TiMulFuzzy);
            // Overrides the fuzzy outputs: the low sets are read directly, and both must exceed
            // 0.1 for the step to count as finished.
            if ((ErrorMembers[0].OutValue(MaxError) > 0.1) && (OvshMembers[0].OutValue(MaxOvsh) >0.1) && stability == AutoTuning.Stability.Stable)
            {
                KpMul = 1;
                TiMul = 1;
                TunningIsSufficient = true;               
            }

            return TunningIsSufficient;
        }
    }
}
