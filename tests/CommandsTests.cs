/*
 * Checks that SetValueCommand writes the named property of its Source, converting the argument,
 * and that OpenFileCommand can execute only for a path that exists.
 */
using System.IO;
using ALMETO.Core;
using MVVMHelpers;
using Xunit;

public class CommandsTests
{
    [Fact]
    public void SetValueCommandSetsTheNamedPropertyOfItsSource()
    {
        var tps = new TPS();
        var comando = new SetValueCommand { Source = tps, Property = "Porcentagem" };
        Assert.True(comando.CanExecute(null));
        comando.Execute(50m);
        Assert.Equal(50m, tps.Porcentagem);
        // The string "75" is converted to the decimal type of Porcentagem; an unknown property
        // name makes CanExecute false.
        comando.Execute("75");
        Assert.Equal(75m, tps.Porcentagem);

        comando.Property = "Inexistente";
        Assert.False(comando.CanExecute(null));
    }

    [Fact]
    public void OpenFileCommandCanExecuteOnlyForAnExistingFile()
    {
        var arquivo = Path.GetTempFileName();
        try
        {
            Assert.True(new OpenFileCommand().CanExecute(arquivo));
            Assert.False(new OpenFileCommand().CanExecute(arquivo + ".inexistente"));
        }
        finally
        {
            File.Delete(arquivo);
        }
    }
}
