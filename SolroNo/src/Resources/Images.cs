/*
 * Exposes image sources as static read-only strings so that views can reference them through
 * static members. One entry, IcWheel, is an embedded SVG URI built by GetEmbeddedSvg. Every other
 * value is a bare name with no path or extension, left for the image loader to resolve. All values
 * are fixed once, at type initialization, in declaration order.
 */
using Xamarin.Forms;

namespace SolroNo.Resources
{
    /// <summary>
    ///     This class maps image names to resources defined in the app resources. The difference between this class and
    ///     statically binding to resources is the resolved values are bound at compile-time instead of relying on much slower
    ///     runtime resources lookups.
    /// </summary>
    public static class Images
    {
        private static string GetEmbeddedSvg(string imageName)
        {
            return $"resource://SolroNo.Resources.{imageName}.svg";
        }

        /// <summary>
        /// Runs during type initialization, but it only formats a string and reads no other static
        /// field, so it does not depend on field order.
        /// </summary>
        public static readonly string IcWheel = GetEmbeddedSvg("wheel");

        /// <summary>
        /// From here on, values are platform image names without an extension, so each platform
        /// must provide an image under exactly this name. The field name need not match the value,
        /// as IcChevronRightGray with "right_chevron_gray" shows.
        /// </summary>
        public static readonly string IcBackButtonOrange = "ic_back_btn_orange";

        public static readonly string IcBackButtonMaroon = "ic_back_btn_maroon";

        public static readonly string IcBackButtonGreen = "ic_back_btn_green";

        public static readonly string IcChevronRightWhite = "ic_chevron_right_white";

        public static readonly string IcChevronRightGray = "right_chevron_gray";

        public static readonly string IcAnswerArrow = "ic_answer_arrow";

        public static readonly string IcCases = "ic_cases";

        public static readonly string IcCrumbsArrow = "ic_crumbs_arrow";

        public static readonly string IcStepsCheck = "ic_steps_check";

        public static readonly string IcWLogo = "ic_w_logo";

        public static readonly string IcFunnel = "ico_funnel";

        /// <summary>
        /// These seventeen goal icons use two-digit numbers, so goal 3 is "ic_goal_03". The _no_bg
        /// and _no_text sets below use unpadded numbers, as in "ic_goal_3_no_bg". Code that builds
        /// these names from an index must pad only for this set.
        /// </summary>
        public static readonly string IcGoal1 = "ic_goal_01";

        public static readonly string IcGoal2 = "ic_goal_02";

        public static readonly string IcGoal3 = "ic_goal_03";

        public static readonly string IcGoal4 = "ic_goal_04";

        public static readonly string IcGoal5 = "ic_goal_05";

        public static readonly string IcGoal6 = "ic_goal_06";

        public static readonly string IcGoal7 = "ic_goal_07";

        public static readonly string IcGoal8 = "ic_goal_08";

        public static readonly string IcGoal9 = "ic_goal_09";

        public static readonly string IcGoal10 = "ic_goal_10";

        public static readonly string IcGoal11 = "ic_goal_11";

        public static readonly string IcGoal12 = "ic_goal_12";

        public static readonly string IcGoal13 = "ic_goal_13";

        public static readonly string IcGoal14 = "ic_goal_14";

        public static readonly string IcGoal15 = "ic_goal_15";

        public static readonly string IcGoal16 = "ic_goal_16";

        public static readonly string IcGoal17 = "ic_goal_17";

        /// <summary>
        /// The same seventeen goals under the "_no_bg" names. The IcLarge prefix of the field names
        /// does not appear in the values.
        /// </summary>
        public static readonly string IcLargeGoal1 = "ic_goal_1_no_bg";

        public static readonly string IcLargeGoal2 = "ic_goal_2_no_bg";

        public static readonly string IcLargeGoal3 = "ic_goal_3_no_bg";

        public static readonly string IcLargeGoal4 = "ic_goal_4_no_bg";

        public static readonly string IcLargeGoal5 = "ic_goal_5_no_bg";

        public static readonly string IcLargeGoal6 = "ic_goal_6_no_bg";

        public static readonly string IcLargeGoal7 = "ic_goal_7_no_bg";

        public static readonly string IcLargeGoal8 = "ic_goal_8_no_bg";

        public static readonly string IcLargeGoal9 = "ic_goal_9_no_bg";

        public static readonly string IcLargeGoal10 = "ic_goal_10_no_bg";

        public static readonly string IcLargeGoal11 = "ic_goal_11_no_bg";

        public static readonly string IcLargeGoal12 = "ic_goal_12_no_bg";

        public static readonly string IcLargeGoal13 = "ic_goal_13_no_bg";

        public static readonly string IcLargeGoal14 = "ic_goal_14_no_bg";

        public static readonly string IcLargeGoal15 = "ic_goal_15_no_bg";

        public static readonly string IcLargeGoal16 = "ic_goal_16_no_bg";

        public static readonly string IcLargeGoal17 = "ic_goal_17_no_bg";

        /// <summary>
        /// A third set of seventeen goal images, named with the "_no_text" suffix and unpadded
        /// numbers.
        /// </summary>
        public static readonly string IcGoal1NoText = "ic_goal_1_no_text";

        public static readonly string IcGoal2NoText = "ic_goal_2_no_text";

        public static readonly string IcGoal3NoText = "ic_goal_3_no_text";

        public static readonly string IcGoal4NoText = "ic_goal_4_no_text";

        public static readonly string IcGoal5NoText = "ic_goal_5_no_text";

        public static readonly string IcGoal6NoText = "ic_goal_6_no_text";

        public static readonly string IcGoal7NoText = "ic_goal_7_no_text";

        public static readonly string IcGoal8NoText = "ic_goal_8_no_text";

        public static readonly string IcGoal9NoText = "ic_goal_9_no_text";

        public static readonly string IcGoal10NoText = "ic_goal_10_no_text";

        public static readonly string IcGoal11NoText = "ic_goal_11_no_text";

        public static readonly string IcGoal12NoText = "ic_goal_12_no_text";

        public static readonly string IcGoal13NoText = "ic_goal_13_no_text";

        public static readonly string IcGoal14NoText = "ic_goal_14_no_text";

        public static readonly string IcGoal15NoText = "ic_goal_15_no_text";

        public static readonly string IcGoal16NoText = "ic_goal_16_no_text";

        public static readonly string IcGoal17NoText = "ic_goal_17_no_text";




        public static readonly string Profile = "profile";

        /// <summary>
        /// The bare platform name "wheel" is separate from IcWheel, which points to the embedded
        /// wheel.svg, so the two can resolve to different files.
        /// </summary>
        public static readonly string Wheel = "wheel";

        public static readonly string Star = "star";

        public static readonly string BoxUnselected = "box_unselected";

        public static readonly string BoxSelected = "box_selected";

        /// <summary>
        /// Compass maps to "ic_btn_compass" and WholeCompass to "ic_wheel_v3_content". Search by
        /// value, not by field name, when replacing an asset.
        /// </summary>
        public static readonly string Compass = "ic_btn_compass";

        public static readonly string CompanyLogo = "logo_ixratra";

        public static readonly string WholeCompass = "ic_wheel_v3_content";

        public static readonly string CompanyLogoWhite = "mc_logo_white";

        public static readonly string CompassWhite = "compass_white";

        public static readonly string QuestionMark = "question_mark";

        public static readonly string WheelLarge = "wheel_large";

        public static readonly string Logo3B = "logo_3b";

        public static readonly string LogoVL = "logo_vl";

        public static readonly string LogoIndustriens = "logo_industriens";

        public static readonly string ChevronRightGreen = "arrow_right_green";

        public static readonly string Trophy = "ic_trophy";

        public static readonly string ChevronLeftRed = "arrow_left_red";


        public static readonly string MarkAsRead = "ic_mark_as_read";

        public static readonly string IcChoice = "ic_choice";

        /// <summary>
        /// As with the other bare names, the string is only a lookup key, and an image missing on a
        /// platform is not detected here.
        /// </summary>
        public static readonly string IcCompare = "ic_compare";
    }
}
