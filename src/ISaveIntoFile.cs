/// <summary>
/// An object that ISaveIntoFileExtension saves to and loads from its file.
/// </summary>
public interface ISaveIntoFile
{
    object serializableData { get; set; }
    string getFilePath();
}
