/*
 * The queue engine serving an application's own queue and messages, the text of a message and the
 * message formatter.
 */
using System;
using System.Collections.Generic;

using LibLog.Abstract;
using LibLog.Abstract.Datas;
using LibLog.Logs.Datas;
using Xunit;

namespace LibLog.Tests {
    public enum EOrder {
        NONE,
        ADD,
        TOTAL,
        FAIL,
    }

    /// <summary>
    /// The Message attribute ties this class to EOrder.ADD, which is why its text starts with "ADD"
    /// in the tests below.
    /// </summary>
    [Message(EOrder.ADD)]
    public class MAdd : CMessage<EOrder> {
        public int Count { get; set; }

        /// <summary>
        /// The entries set here become the "[count]=N;" parameter text seen in ToString and in the
        /// formatter's P format.
        /// </summary>
        protected override void BuildProperties(LogProperties pProperties) {
            pProperties["count"] = Count;
        }
    }

    /// <summary>
    /// A sync message whose int result is set by the queue and read back through Wait.
    /// </summary>
    [Message(EOrder.TOTAL)]
    public class MTotal : CMessageSync<EOrder, int> {
    }

    [Message(EOrder.FAIL)]
    public class MFail : CMessage<EOrder> {
    }

    public class QOrders : CQueue {
        public CLog Log { get; set; }
        public List<string> StopOrder { get; set; }
        /// <summary>
        /// Running sum of every processed MAdd count, read back by TOTAL.
        /// </summary>
        int Total { get; set; }

        public QOrders(string pName, Priority pPriority)
            : base(pName, pPriority) {
        }

        protected override void ProcessInternal(CMessage pMessage) {
            // A message that is not typed by EOrder yields null and goes to the base handling.
            var message = pMessage.Get<EOrder>();
            if (message == null) {
                base.ProcessInternal(pMessage);
                return;
            }
            switch (message.Message) {
                case EOrder.ADD:
                    // Relies on every ADD message being an MAdd; any other class would fail this
                    // cast.
                    Total += ((MAdd)pMessage).Count;
                    Log?.Log(EnumTraceLevel.forced, "total {0}", Total);
                    break;
                // Answers the sender blocked in Wait with the sum so far, so it reflects only
                // messages queued before it.
                case EOrder.TOTAL:
                    ((MTotal)pMessage).SetResult(Total);
                    break;
                case EOrder.FAIL:
                    // The test still expects later messages to be processed after this throw, so
                    // one failing message must not stop the queue.
                    throw new InvalidOperationException("failed order");
            }
        }

        protected override void ProcessStop(CSync pSync) {
            // Records this queue's name before the base stop runs.
            StopOrder?.Add(Name);
            base.ProcessStop(pSync);
        }
    }

    public class QueueTests {
        [Fact]
        public void Own_queue_processes_its_messages_in_order_and_answers_a_sync_message() {
            var folder = CTestFiles.NewDirectory();
            var log = CTestFiles.Open(folder, EnumTraceLevel.forced);
            var queue = new QOrders("ORDERS", Priority.Normal) { Log = log };
            queue.Start();

            var first = new MAdd() { Count = 2 };
            var total = new MTotal();
            queue.Send(first);
            queue.Send(new MFail());
            queue.Send(new MAdd() { Count = 3 });
            queue.Send(total);

            // 2 + 3 = 5, with the MFail in between not changing the sum.
            Assert.Equal(5, total.Wait());
            queue.Stop();
            log.Close();
            var text = CTestFiles.ReadLogs(folder);
            // A log line holds the queue name, message value, message hash, class, method, level
            // letter and text.
            Assert.Contains(";ORDERS;ADD;" + first.ToStringHash() + ";QueueTests;ProcessInternal;F;total 2", text);
            Assert.True(text.IndexOf("total 2") < text.IndexOf("total 5"));
        }

        [Fact]
        public void Message_text_holds_value_hash_of_the_chain_end_and_parameters() {
            var end = new MTotal();
            var middle = new MAdd() { Count = 3, LinkedMessage = end };
            var start = new MAdd() { Count = 2, LinkedMessage = middle };

            Assert.Matches("^[0-9A-F]{4}$", end.ToStringHash());
            // The @ hash is that of the chain end, not of start, while the parameters come from
            // start itself.
            Assert.Equal("ADD @" + end.ToStringHash() + ";[count]=2;", start.ToString());
            Assert.Equal("TOTAL @" + end.ToStringHash() + ";", end.ToString());
            Assert.Equal("NONE", new MAbstract().ToStringMessage());
        }

        [Fact]
        public void Message_formatter_renders_value_hash_and_parameters() {
            var message = new MAdd() { Count = 4 };

            Assert.Equal("ADD " + message.ToStringHash() + " [count]=4;", string.Format(new CMessageFormatter(), "{0:M} {0:I} {0:P}", message));
            // Non-message arguments fall back to normal formatting, and null renders as empty
            // text.
            Assert.Equal("007 plain ", string.Format(new CMessageFormatter(), "{0:D3} {1} {2}", 7, "plain", null));
        }
    }
}
