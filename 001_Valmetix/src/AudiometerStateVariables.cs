/*
 * Enumerations and structs that hold audiometer and reflex test state, gathered in StateVariables:
 * the measurement phase, the control mode, the reflex stimulus settings and a pump retry counter.
 */
namespace Valmetix
{
    public enum AudiometerStage
    {
        Manual,
        HughsonWestlake,
    }

    public enum ControlMode
    {
        ReflexSingle,
        ReflexAutoThreshold
    }

    public enum Perspective
    {
        Tymp,
        Reflex,
        Settings
    }

    /// <summary>
    /// The values take their integers from declaration order, so reordering or inserting an entry
    /// shifts every integer after it.
    /// </summary>
    public enum Phase
    {
        FreshConnect,//0
        OpenECV,//1
        TympInit,//2
        RampUp,//3
        RampDown,//4
        Release,//5
        Finished,//6
        CalCheck,//7
        CalWait,//8
        Cal,//9
        ReflexInit,//10
        ReflexPreStim,//11
        Reflex,//12
        None,//13
        PumpUnitTest1,//14
        PumpUnitTest2,//15
        PumpUnitTest3,//16
    }

    /// <summary>
    /// This is a value type, so a copy read out of StateVariables.reflex is independent and changes
    /// must be assigned back to the containing struct.
    /// </summary>
    public struct ReflexVariables
    {
        public int level;
        public int frequencyIndex;
        public int pressure;
        public double baseline;
    }

    // state of the device that contains the variables we need
    public struct StateVariables
    {
        public Phase measurement;
        public ControlMode mode;
        public ReflexVariables reflex;
        public int PumpRetries;
    }

}
