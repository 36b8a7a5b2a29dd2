/*
 * Checks that the language command switches every manager's texts from Polish to English and sends
 * exactly one language-changed message on the given messenger.
 */
using GalaSoft.MvvmLight.Messaging;
using Sage.PL.Reports.Common.Language;
using Sage.PL.Reports.Common.Language.MainManager;
using Sage.PL.Reports.Common.Language.Message;
using Xunit;

namespace Reports.Common.Tests
{
    public class LanguageManagerTests
    {
        [Fact]
        public void SetLanguageCommand_SwitchesTheTextsAndSendsLanguageChangedMessage()
        {
            // A private messenger means only this manager's messages are counted.
            var messenger = new Messenger();
            var messages = 0;
            messenger.Register<LanguageChangedMessage>(this, _ => messages++);
            var manager = new LanguageManager(messenger);
            // Before the switch the texts are the Polish ones.
            Assert.Equal("Rozpocznij", manager.CommonManager.Start);

            manager.SetLanguageCommand.Execute(Language.English);

            Assert.Equal(Language.English, manager.Language);
            Assert.Equal("Start", manager.CommonManager.Start);
            Assert.Equal("Work card", manager.MainManager.WorkCard);
            // One switch sends one message.
            Assert.Equal(1, messages);
        }
    }
}
