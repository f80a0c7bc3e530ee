// The game's config namespace; the screens that use it need nothing from it here.
namespace Config
{
}
