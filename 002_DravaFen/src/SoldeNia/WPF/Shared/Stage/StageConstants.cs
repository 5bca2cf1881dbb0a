namespace SoldeNia.WPF.Shared.Stage;

public static class StageConstants
{
    public static string RD => throw new NotImplementedException("gap: issue 19");

    public static string RF => throw new NotImplementedException("gap: issue 19");

    public static string SD => throw new NotImplementedException("gap: issue 19");

    public static string SF => throw new NotImplementedException("gap: issue 19");
}
