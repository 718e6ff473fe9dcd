/*
 * Feeds encoded frames through the tokenizer and parser, then checks the decoded entities, the
 * frame layout and the command bits. Frame builds and encodes a notification packet. Parse joins
 * several frames, pushes them into the tokenizer in uneven chunks, and collects every entity the
 * parser raises, in order. Results depend on earlier frames, as the model-information rule for the
 * tank value shows, so the order of frames in each call matters. Find returns the first match or
 * null, so a missing ID surfaces as a NullReferenceException on the next property access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalbeNia.Communicator;
using TalbeNia.Communicator.NASA;
using TalbeNia.Shared;
using TalbeNia.Shared.NASA;
using Xunit;

namespace TalbeNia.Tests
{
    public class ParserTests
    {
        private static readonly NAddress Hydro = new NAddress(NAddress.AddressClass.H1Control, 0, 1);
        private static readonly NAddress Outdoor = new NAddress(NAddress.AddressClass.OuterUnit, 0, 0);

        internal static byte[] Frame(NAddress sa, NAddress da, params NMessageSet[] messages)
        {
            // Create takes only the destination, so the source address is set on the packet
            // afterwards.
            NPacket packet = NPacket.Create(da, NPacketType.Notification, NDataType.NValue);
            packet.Sa = sa;
            packet.MessageSetList.AddRange(messages);
            return packet.Encode();
        }

        private static List<DataEntity> Parse(params byte[][] frames)
        {
            NPacketParser parser = new NPacketParser();
            // Bytes go into the tokenizer, not into the parser; entities come back only through
            // the parser's EntityReceived event.
            parser.PacketTokenizer = new NPacketTokenizer();
            List<DataEntity> received = new List<DataEntity>();
            parser.EntityReceived += (s, e) => received.Add(e.DataEntity);
            byte[] stream = frames.SelectMany(f => f).ToArray();
            // Odd chunks, so frames arrive split at every kind of place.
            for (int i = 0, size = 1; i < stream.Length; i += size, size = size % 7 + 2)
            {
                // Each step sets size to size % 7 + 2, so chunk sizes run 1, 3, 5, 7, 2, 4, 6, 8
                // and then repeat from 3. Chunk boundaries therefore fall at offsets 1, 4, 9, 16,
                // 18 and so on, and Take cuts the last chunk short at the end of the stream.
                byte[] chunk = stream.Skip(i).Take(size).ToArray();
                // Receive is given the chunk's own length, so each call consumes the whole chunk.
                parser.PacketTokenizer.Receive(chunk, chunk.Length);
            }
            return received;
        }

        private static DataEntity Find(List<DataEntity> entities, string id)
        {
            // Only the first match is returned; IDs that occur more than once, such as the tank
            // temperature, are checked separately with Where.
            return entities.FirstOrDefault(e => e.ID == id);
        }

        [Fact]
        public void DecodesWhatTheBusCarries()
        {
            // A raw FSV table record, sent below as the structure value of message 0x4612.
            byte[] fsv = { 0x07, 0xEF, 1, 5, 1, 0xFF, 0xCE, 0x02, 0x58, 0x00, 0xFA, 0, 0 };
            byte[] corrupt = Frame(Hydro, Outdoor, new NMessageSet(0x4002, 8));
            // Flipping a bit after encoding spoils this copy, which is expected to yield no
            // entity.
            corrupt[14] ^= 0x01;
            // The broadcast destination is expected to deliver its value under a separate
            // broadcast ID.
            NAddress broadcast = NAddress.Parse("B0.FF.FF", true);

            // Order matters: the first 0x4213 frame comes before the 0x4001 model information, and
            // the second comes after it.
            List<DataEntity> received = Parse(
                Frame(Hydro, Outdoor, new NMessageSet(0x4213, 250)),
                Frame(Hydro, Outdoor, new NMessageSet(0x4002, 9), new NMessageSet(0x4204, 65526)),
                corrupt,
                Frame(Hydro, Outdoor, new NMessageSet(0x4612, fsv)),
                Frame(Hydro, Outdoor, new NMessageSet(0x0601, Encoding.ASCII.GetBytes("0ZNB1234567"))),
                Frame(Hydro, Outdoor, new NMessageSet(0x4001, 121)),
                Frame(Hydro, Outdoor, new NMessageSet(0x4213, 65526)),
                Frame(Hydro, broadcast, new NMessageSet(0x4214, 300)),
                Frame(Outdoor, Hydro, new NMessageSet(0x8201, 200)),
                Frame(NAddress.GetMyAddress(), Hydro, new NMessageSet(0x4002, 0)));

            Assert.Equal("WindFree", Find(received, "ENUM_IN_ALTERNATIVE_MODE").TextValue);
            // As a signed 16-bit number, 65526 is -10, and the expected -1.0 is that value scaled
            // by a tenth; 300 gives 30.0 the same way further down.
            Assert.Equal(-1.0, Find(received, "VAR_IN_TEMP_WATER_OUT_F").NumericValue);
            // The corrupted copy and the frame from the program's own address also carry 0x4002;
            // Single shows that neither added a second entity with this ID.
            Assert.Single(received, e => e.ID == "ENUM_IN_ALTERNATIVE_MODE");

            // The one 0x4612 structure is expected to produce both an FSV entity and a
            // table-information entity that carries the FsvInfo.
            DataEntity table = Find(received, "FSV_2031");
            Assert.Equal(-5.0, table.FsvMinValue);
            Assert.Equal(25.0, table.NumericValue);
            Assert.Equal(0.5, Find(received, "STR_IN_FSV_TABLE_INFORMATION").FsvInfo.Step);

            Assert.Equal("0ZNB1234567", Find(received, "STR_ad_id_serial_number").TextValue);
            // No frame carries this text, so the parser is expected to produce it from the values
            // it has already seen.
            Assert.Equal("EHS-MONO-16", Find(received, "STR_AD_MODEL_CODE").TextValue);

            // The tank value is dropped until the unit's model information has been assigned.
            Assert.All(received.Where(e => e.ID == "VAR_IN_TEMP_WATER_TANK_F"), e => Assert.Equal(-1.0, e.NumericValue));
            // All passes on an empty sequence, so Contains is needed to show that the tank ID was
            // emitted at all.
            Assert.Contains(received, e => e.ID == "VAR_IN_TEMP_WATER_TANK_F");
            Assert.Equal(30.0, Find(received, "VAR_IN_TEMP_WATER_IN_BROADCAST_F").NumericValue);

            Assert.Equal(32.5, Find(received, "Saturated T_Pd").NumericValue);
            // Frames whose source is the program's own address are expected to produce no
            // entities.
            Assert.DoesNotContain(received, e => e.NSenderAddress.Key == NAddress.GetMyAddress().Key);
        }

        [Fact]
        public void RangeMarksValueOutside()
        {
            List<DataEntity> received = Parse(
                Frame(Hydro, Outdoor, new NMessageSet(0x4001, 121)),
                Frame(Hydro, Outdoor, new NMessageSet(0x4213, 1500)));

            // Here the tank value arrives after the model information, so it is not dropped; 1500
            // would scale to 150.0 but is shown as "-" instead.
            Assert.Equal("-", Find(received, "VAR_IN_TEMP_WATER_TANK_F").TextValue);
            // Model information 121 is expected to read as LT.
            Assert.Equal("LT", Find(received, "VAR_in_model_information").TextValue);
        }

        [Fact]
        public void CommandBitLayoutRoundTrips()
        {
            byte[] bytes = new byte[12];
            // Encoding at offset 9 checks that the command is written relative to the given index,
            // not from the start of the array.
            new NCommand(1, NPacketType.Response, NDataType.Update, 0x5A).Encode(bytes, 9);
            Assert.Equal(0xC8, bytes[9]);
            Assert.Equal(0x31, bytes[10]);

            NCommand command = NCommand.Decode(bytes, 9);
            Assert.Equal(1, command.RetryCount);
            // The protocol version is not a constructor argument, yet decoding reports 2, so
            // Encode must write a fixed version into the bits.
            Assert.Equal(2, command.ProtocolVersion);
            Assert.Equal(NPacketType.Response, command.PacketType);
            Assert.Equal(NDataType.Update, command.DataType);
            Assert.Equal(0x5A, command.PacketNumber);
        }

        [Fact]
        public void FrameCarriesLengthCrcAndEveryValueSize()
        {
            byte[] frame = Frame(Hydro, Outdoor, new NMessageSet(0x4002, 0xAB), new NMessageSet(0x4204, 0xBEEF),
                new NMessageSet(0x4401, unchecked((int)0xFFEC0001)), new NMessageSet(0x4612, new byte[] { 1, 2, 3 }));

            // Bytes 1 and 2 hold a big-endian length that leaves out two bytes of the frame, so a
            // 20-byte frame carries 18 there.
            Assert.Equal(frame.Length - 2, (frame[1] << 8) | frame[2]);
            NPacket packet = NPacket.Decode(frame);
            Assert.Equal(Hydro.Key, packet.Sa.Key);
            // 0xAB, 0xBEEF and 0xFFEC0001 need one, two and four bytes, so each value size makes a
            // round trip; unchecked keeps the last one as a negative int.
            Assert.Equal(new[] { 0xAB, 0xBEEF, unchecked((int)0xFFEC0001) }, packet.MessageSetList.Take(3).Select(m => m.MsgValue));
            Assert.Equal(new byte[] { 1, 2, 3 }, packet.MessageSetList[3].Structure);

            // A wrong end byte or CRC drops the frame; the next whole frame still comes through.
            List<byte[]> frames = new List<byte[]>();
            NPacketTokenizer tokenizer = new NPacketTokenizer();
            tokenizer.PacketReceived += (s, e) => frames.Add(e.Data);
            // Clone gives each damaged frame its own array, so the original frame stays intact for
            // the final comparison.
            byte[] badEnd = (byte[])frame.Clone();
            badEnd[badEnd.Length - 1] = 0;
            byte[] badCrc = (byte[])frame.Clone();
            badCrc[badCrc.Length - 2] ^= 0xFF;
            byte[] stream = badEnd.Concat(badCrc).Concat(frame).ToArray();
            // All three frames arrive in one Receive call, so the tokenizer has to skip the bad
            // data and find the next frame within a single buffer.
            tokenizer.Receive(stream, stream.Length);
            Assert.Single(frames);
            // The tokenizer hands back the whole frame, byte for byte as Frame encoded it.
            Assert.Equal(frame, frames[0]);
        }

        [Fact]
        public void OutdoorRulesReadTheirByteLayouts()
        {
            // These frames are sent from the outdoor unit to Hydro; each message set feeds one
            // rule, whose output is then looked up by ID.
            List<DataEntity> received = Parse(
                Frame(Outdoor, Hydro, new NMessageSet(0x0404, unchecked((int)0xFFEC0000))),
                Frame(Outdoor, Hydro, new NMessageSet(0x0402, 0x2B)),
                Frame(Outdoor, Hydro, new NMessageSet(0x8603, new byte[] { 0x02, 0x08, 0, 7, 9 })),
                Frame(Outdoor, Hydro, new NMessageSet(0x8401, 0x24)),
                Frame(Outdoor, Hydro, new NMessageSet(0x0608, new byte[] { 0x91, 0x01, 0x47, 0x2A, 0x0A, 0x12, 0x34 })),
                Frame(Outdoor, Hydro, new NMessageSet(0x0609, new byte[] { 0x92, 0x01, 0x23, 0x4A, 0x0F, 0x00, 0x01 })));

            Assert.Equal(-2.0, Find(received, "VAR_IN_COOL_MODE_LOWER").NumericValue);
            Assert.Equal("B", Find(received, "ENUM_IN_MCU_PORT").TextValue);
            Assert.Equal("9", Find(received, "STR_OUT_INSTALL_MODEL_INFO").TextValue);
            Assert.Equal(1, Find(received, "ENUM_OUT_HEAT_COOL_TYPE").NumericValue);
            Assert.Equal(1, Find(received, "ENUM_OUT_EHS_TYPE").NumericValue);
            Assert.Equal("OK", Find(received, "AutoCheck_PressureSensor").TextValue);
            Assert.Equal("NG", Find(received, "AutoCheck_RunComp1").TextValue);
            Assert.Equal("Undetermined", Find(received, "AutoCheck_SvcValve").TextValue);
            // A version byte below 0x10 is printed as '*' and its hex digit.
            Assert.Equal("DB91-01472A *A1234", Find(received, "STR_ad_dbcode_micom_main").TextValue);
            // This follows the layout of the code above: 0x92 prints as DB92, 0x0F prints as *F,
            // and the last two bytes 0x00 0x01 print as 0001.
            Assert.Equal("DB92-04660A *F0001", Find(received, "STR_ad_dbcode_eeprom").TextValue);
        }
    }
}
