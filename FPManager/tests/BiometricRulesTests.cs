/*
 * Checks two rules with xUnit: finger numbers 1 to 10 map through Functions.DetermineSubfactor to
 * the FingerPos names running left little to right little, with 0 giving no information; and every
 * public static string on Strings has text.
 */
using System;
using System.Linq;
using System.Reflection;
using FPManager.Resources;
using winbioclasses;
using winbiowrapper.Types;
using Xunit;

namespace FPManager.Tests
{
    public class BiometricRulesTests
    {
        [Fact]
        public void FingerNumbers_MapToTheFingerTheSelectionPageMarksEnrolled()
        {
            // Indexed by tag minus one, so tag 6 must read byTag[5], "RH_THUMB".
            string[] byTag = { "LH_LITTLE", "LH_RING", "LH_MIDDLE", "LH_INDEX", "LH_THUMB",
                               "RH_THUMB", "RH_INDEX", "RH_MIDDLE", "RH_RING", "RH_LITTLE" };
            for (int tag = 1; tag <= 10; tag++)
            {
                Assert.Equal(byTag[tag - 1], ((FingerPos)Functions.DetermineSubfactor(tag)).ToString());
            }
            Assert.Equal(WINBIO_BIOMETRIC_SUBTYPE.WINBIO_SUBTYPE_NO_INFORMATION, Functions.DetermineSubfactor(0));
        }

        [Fact]
        public void EveryString_HasText()
        {
            // Reflection picks only string-typed properties; the property name becomes the failure
            // message, naming the empty one.
            foreach (PropertyInfo p in typeof(Strings).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(string)))
            {
                Assert.False(string.IsNullOrEmpty((string)p.GetValue(null)), p.Name);
            }
        }
    }
}
