// Stand-in for the Moralis Unity SDK's objects (MoralisObject, MoralisUser): plain data rows kept in the
// in-memory store of the Moralis stand-in (see MoralisStore.cs). Not the vendor's code.
using System;
using System.Collections;
using System.Threading.Tasks;
using MoralisUnity;

namespace MoralisUnity.Platform.Objects
{
    public class MoralisObject
    {
        public string objectId;
        public DateTime? createdAt;
        public DateTime? updatedAt;
        public string sessionToken;
        public string ClassName;

        public MoralisObject() { ClassName = MoralisStore.ClassNameOf(GetType()); }

        // Writes the object into the store: a new row gets an objectId and createdAt, every save sets updatedAt.
        public virtual Task<bool> SaveAsync() { MoralisStore.Save(this); return Task.FromResult(true); }

        // A copy whose array and list fields are copied too, so rows in the store never share state with callers.
        public MoralisObject Copy()
        {
            var copy = (MoralisObject)MemberwiseClone();
            foreach (var f in GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance))
            {
                object v = f.GetValue(copy);
                if (v is Array a) f.SetValue(copy, a.Clone());
                else if (v is IList && v.GetType().IsGenericType) f.SetValue(copy, Activator.CreateInstance(v.GetType(), v));
            }
            return copy;
        }
    }

    public class MoralisUser : MoralisObject
    {
        public string username;
        public string password;
        public string email;
        public string ethAddress;
        public string[] accounts;
    }
}
