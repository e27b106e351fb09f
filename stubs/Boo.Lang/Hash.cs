// Stand-in for Boo.Lang.Hash: Boo's hash table, a plain Hashtable (new Hash() and new Hash { {k, v}, ... }).
using System.Collections;

namespace Boo.Lang
{
	public class Hash : Hashtable
	{
	}
}
