/// <summary>
/// Two app variants, numbered zero and one, that code can select between.
/// </summary>
public enum AppType
{
    GooglePlay_iOsFree = 0,
    Amazon_iOsFull = 1,
}
