/*
 * Base for queue control messages whose Message value is an EMessage.
 */
namespace LibLog.Abstract {
    public class MAbstract : CMessage<EMessage> {

        public MAbstract() {
        }
    }
}
