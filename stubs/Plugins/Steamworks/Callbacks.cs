// Stand-in for the Steamworks.NET callback structs the game receives.
namespace Steamworks
{
    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }
}
