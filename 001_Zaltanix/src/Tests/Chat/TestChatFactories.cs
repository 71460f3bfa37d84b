/*
 * TestChatInstaller binds an int of 123456789 and the ChatSettings and ChatController instances
 * held in its fields. It also makes ChatMessageFactory build CustomChatMessage, whose constructor
 * takes an int. TestChatMessagesFactory creates a message through that factory and passes only if
 * it is a CustomChatMessage holding the bound value.
 */
using zaltanix.core.game.chat;
using Zenject;

namespace Zaltanix.Tests.Chat
{
    public class CustomChatMessage : ChatMessage
    {
        public int superDuperValue;
        
        public CustomChatMessage(int superValue)
        {
            superDuperValue = superValue;
        }
    }
    
    public class TestChatInstaller : MonoInstaller
    {
        public ChatSettings chatSettings;
        public ChatController chatController;
        
        public override void InstallBindings()
        {
            // This is the int the container supplies to CustomChatMessage's constructor when the
            // factory creates it.
            Container.Bind<int>().FromInstance(123456789);
            Container.Bind<ChatSettings>().FromInstance(chatSettings).AsSingle();
            Container.Bind<ChatController>().FromInstance(chatController).AsSingle();
            
            Container.BindFactory<IChatMessage, ChatMessageFactory>().To<CustomChatMessage>();
        }
    }
    
    [IntegrationTest.DynamicTest("TestChat")]
    public class TestChatMessagesFactory : Test
    {
        [Inject] private ChatMessageFactory _chatMessageFactory;

        protected override void SetupData()
        {
            
        }

        protected override void DoTest()
        {
            // The as cast yields null if the factory built some other IChatMessage type.
            CustomChatMessage chatMessage = _chatMessageFactory.Create() as CustomChatMessage;

            if (chatMessage == null)
            {
                IntegrationTest.Fail();
                return;
            }
            
            if (chatMessage.superDuperValue == 123456789)
                IntegrationTest.Pass();
            else
                IntegrationTest.Fail();
        }

        protected override void CleanData()
        {
            
        }
    }
}
