using Android.Runtime;

namespace Org.OpenUDID
{
}
