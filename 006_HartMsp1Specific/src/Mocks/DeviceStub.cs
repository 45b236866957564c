/*
 * Stands in for an MSP1 device: it holds the state the command stubs read and write, and it hands
 * the matching stub to the base class for each frame. Commands 128, 129, 139 and 140 are
 * registered, and any other number gets null. Command128Stub and Command129Stub share
 * DeviceVariableUserLimits, and Command139Stub and Command140Stub share Dv0Sub, so a write is
 * visible to a later read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hart.Msp1Specific.Commands;
using Hart.Msp1Specific.Mocks.CommandStubs;
using Hart.Universal;
using Hart.Universal.Mocks;
using Hart.Universal.Tables;

namespace Hart.Msp1Specific.Mocks
{
    public class DeviceStub : DeviceStubBase
    {
        private readonly Dictionary<byte, HartCommand> _commands;

        public string ProductCode { get; set; } = "APM-2 Stub";
        public IDictionary<Enum, DeviceVariableUserLimitsData> DeviceVariableUserLimits { get; } = new Dictionary<Enum, DeviceVariableUserLimitsData>();

        public DeviceStub(Universal.Device device) : base(device)
        {
            // The table is keyed by each stub's CmdNo, so two stubs with the same number would
            // make ToDictionary throw. Each stub instance is reused for every frame it handles.
            _commands = new HartCommand[]
            {
                new Command128Stub(this),
                new Command129Stub(this),
                new Command139Stub(this),
                new Command140Stub(this)
            }
            .ToDictionary(c => c.CmdNo, c => c);
        }

        public byte Alarms { get; set; }
        public byte Aifb1 { get; set; }
        public float StartPointRad { get; set; }
        public string LongTag { get; set; }
        public Dv0Sub Dv0Sub { get; internal set; }

        protected override HartCommand OnProcessFrame(byte commandNumber)
        {
            if (!_commands.ContainsKey(commandNumber))
            {
                return null;
            }

            return _commands[commandNumber];
        }
    }

    public struct DeviceVariableUserLimitsData
    {
        public UserAlarmFlags UserAlarm { get; set; }
        public UnitCodes Units { get; set; }
        public float UserUpperLimit { get; set; }
        public float UserLowerLimit { get; set; }
        public float Hysteresis { get; set; }
    }
}
