// FreezeController imports this namespace but uses nothing from it; the empty declaration keeps
// the import valid.
namespace Common
{
}
