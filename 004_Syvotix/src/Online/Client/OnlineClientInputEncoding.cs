/*
 * Packs a HeroInput into OnlineButtons by setting one flag per true field, with held and pressed
 * jump as separate bits.
 */
using Syvotix.World;
namespace Syvotix.Online.Client {
    public static class OnlineClientInputEncoding {
        public static OnlineButtons Buttons(HeroInput input){OnlineButtons b=OnlineButtons.None;if(input.JumpHeld)b|=OnlineButtons.JumpHeld;if(input.FireHeld)b|=OnlineButtons.FireHeld;if(input.SecondaryFireHeld)b|=OnlineButtons.SecondaryFireHeld;if(input.JumpPressed)b|=OnlineButtons.Jump;if(input.SuperPressed)b|=OnlineButtons.Super;if(input.MeleePressed)b|=OnlineButtons.Melee;if(input.InteractPressed)b|=OnlineButtons.Interact;if(input.DropPressed)b|=OnlineButtons.Drop;if(input.BuildPressed)b|=OnlineButtons.Build;return b;}
    }
}
