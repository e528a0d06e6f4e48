using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client
{
    /// <summary>
    /// Хранилище адреса сервера, последним открывавшегося в клиенте.
    /// </summary>
    public class PreviousServerAddressStorage : IPreviousServerAddressStorage
    {
        /// <summary>
        /// Создает экземпляр <see cref="PreviousServerAddressStorage"/>.
        /// </summary>
        /// <param name="storage">Постоянное хранилище клиента.</param>
        /// <param name="key">Ключ адреса сервера в постоянном хранилище.</param>
        public PreviousServerAddressStorage(IPersistentStorage storage, string key)
        {
            Storage = storage;
            Key = key;
        }

        /// <summary>
        /// Хранилище.
        /// </summary>
        public IPersistentStorage Storage { get; }

        /// <summary>
        /// Ключ адреса сервера в постоянном хранилище.
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// Извлечь адрес сервера.
        /// </summary>
        /// <returns>Опциональная строка с адресом сервера.</returns>
        public IMaybe<string> Get()
        {
            // Without an entry in the storage there is no saved address, so an empty optional is
            // returned instead of reading the storage.
            if (!Storage.ContainsEntry(Key))
                return Actually.No<string>();

            // The stored string is wrapped as a present value as it is read, so an empty string
            // also comes back as a present value.
            return Storage.ReadEntryAsString(Key).ToSome();
        }

        /// <summary>
        /// Положить адрес сервера в хранилище.
        /// </summary>
        /// <param name="address">Адрес сервера.</param>
        public void Put(string address)
        {
            // Any existing entry is deleted before writing, so only the latest address stays under
            // the key.
            if (Storage.ContainsEntry(Key))
                Storage.DeleteEntry(Key);

            // A null or empty address is written as given; no check is done here.
            Storage.WriteEntryAsString(Key, address);
        }
    }
}
