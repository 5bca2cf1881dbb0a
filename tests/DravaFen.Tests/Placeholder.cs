namespace DravaFen.Tests;

// Keeps the test run non-empty until the first tests of the parts land.
public class Placeholder { [Xunit.Fact] public void Runs() { } }
