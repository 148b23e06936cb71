/*
 * Writes the game's packets into a Message and reads them back, checking that the fields come back
 * equal and that a list count longer than the message is refused. Engine is reset before and after
 * each test.
 */
using System;
using System.Collections.Generic;
using GALNEVEX.NetworkCommon;
using MiniGolfKing.Protocol;
using Nettention.Proud;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's packets (CPacket) written into and read from ProudNet replacement messages.
    /// </summary>
    public class NetworkTests : IDisposable
    {
        public NetworkTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        [Fact]
        public void RequestPacketComesBackFromItsMessageWithEqualFields()
        {
            Pack_EndAIMultiMatch sent = new Pack_EndAIMultiMatch();
            sent.cResultAIMultiMatch.i32Stroke = 3;
            sent.cResultAIMultiMatch.listPlayerHoleIn.AddRange(new long[] { 11, 22 });
            sent.cResultAIMultiMatch.DicPlayerJewelScore[11] = new Dictionary<EJewelType, int> { { EJewelType.Small, 2 }, { EJewelType.Big, 5 } };
            // An empty inner dictionary is included so that one with no entries also comes back.
            sent.cResultAIMultiMatch.DicPlayerJewelScore[22] = new Dictionary<EJewelType, int>();

            // The message starts with the packet's RmiID, followed by its fields.
            Message message = sent.ToMessage();
            RmiID rmiID;
            // The header is read first, so FromMessage reads the fields from where the header
            // ends.
            Assert.True(message.Read(out rmiID));
            Pack_EndAIMultiMatch read = new Pack_EndAIMultiMatch();
            read.FromMessage(message);

            Assert.Equal(C2GSProtocol.NotifyEndAIMultiMatch, rmiID);
            Assert.Equal(3, read.cResultAIMultiMatch.i32Stroke);
            Assert.Equal(new long[] { 11, 22 }, read.cResultAIMultiMatch.listPlayerHoleIn);
            Assert.Equal(sent.cResultAIMultiMatch.DicPlayerJewelScore, read.cResultAIMultiMatch.DicPlayerJewelScore);
            // The read stopped at the message's end, so every byte written was read.
            Assert.Equal(message.Length, message.ReadOffset);
        }

        [Fact]
        public void PacketRejectsAListCountLargerThanTheMessage()
        {
            Message message = new Message();
            message.Write(5);      // i32StageID
            // No elements follow the count, so reading 1,000 of them would pass the message's end.
            message.Write(1000);   // listDownloadedMapInfo count, with no elements behind it

            // FromMessage must throw rather than return a list it could not fill.
            Assert.ThrowsAny<Exception>(() => new Pack_JoinStage().FromMessage(message));
        }
    }
}
