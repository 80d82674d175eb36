using Android.Runtime;

namespace Com.Privato.Adcolony
{
}
