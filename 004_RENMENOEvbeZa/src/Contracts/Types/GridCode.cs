/*
 * Bit-flag set of grid codes: None is 0, and each named code owns one distinct power of two, from
 * 1 up to 134217728 (bit 27), so codes combine with |. Example: SinglePhase_120Vx240V |
 * TriPhase_400V gives 2 | 512 = 514, and (value & TriPhase_400V) != 0 is then true.
 * HasFlag(GridCode.None) is true for any value, because None is 0.
 */
namespace RENMENO.EvbeZa.Contracts.Types
{
    [System.Flags]
    public enum GridCode
    {
        None = 0,
        SinglePhase_120Vx208V = 1,
        SinglePhase_120Vx240V = 2,
        TriPhase_200V = 4,
        SplitPhase_120Vx208V = 8,
        MultiPhase_230Vx400V = 16,
        MultiPhase_240Vx415V = 32,
        TriPhase_250V = 64,
        TriPhase_270V = 128,
        SinglePhase_277Vx480V = 256,
        TriPhase_400V = 512,
        TriPhase_20000V = 1024,
        TriPhase_277Vx480V = 2048,
        MultiPhase_220Vx380V = 4096,
        TriPhase_300V = 8192,
        TriPhase_315V = 16384,
        TriPhase_360V = 32768,
        TriPhase_324V = 65536,
        TriPhase_342V = 131072,
        TriPhase_333V = 262144,
        TriPhase_351V = 524288,
        TriPhase_220Vx380V = 1048576,
        TriPhase_230Vx400V = 2097152,
        TriPhase_240Vx415V = 4194304,
        SplitPhase_120Vx240V = 8388608,
        SplitPhase_101Vx202V = 16777216,
        SplitPhase_110Vx220V = 33554432,
        Default = 67108864,
        VDEARN4105 = 134217728,

        /// <summary>
        /// All ORs the 28 codes in bits 0 to 27, giving 268435455. A new code needs a fresh power
        /// of two and must be added here too, or All will not contain it.
        /// </summary>
        All = SinglePhase_120Vx208V |
      SinglePhase_120Vx240V |
      TriPhase_200V |
      SplitPhase_120Vx208V |
      MultiPhase_230Vx400V |
      MultiPhase_240Vx415V |
      TriPhase_250V |
      TriPhase_270V |
      SinglePhase_277Vx480V |
      TriPhase_400V |
      TriPhase_20000V |
      TriPhase_277Vx480V |
      MultiPhase_220Vx380V |
      TriPhase_300V |
      TriPhase_315V |
      TriPhase_360V |
      TriPhase_324V |
      TriPhase_342V |
      TriPhase_333V |
      TriPhase_351V |
      TriPhase_220Vx380V |
      TriPhase_230Vx400V |
      TriPhase_240Vx415V |
      SplitPhase_120Vx240V |
      SplitPhase_101Vx202V |
      SplitPhase_110Vx220V |
      Default |
      VDEARN4105
    }
}
