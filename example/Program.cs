/*
 * Builds a 3 by 3 ignition map and wraps it in OperableMapaViewModel. It then drives the editor's
 * commands by selecting cells and running increment, interpolate and restore, printing the grid
 * after each step. It ends by showing a TPS validation error, a 3 by 3 matrix from Interpolator,
 * and bytes written through ASCIIStream and read back with ExtendedBinaryReader.
 */
using System;
using System.IO;
using System.Linq;
using ALMETO.Core;
using MathHelpers;
using StreamExtensions;
using ValidationHelpers;

/// <summary>
/// Goes through the libraries' calls that run without WPF and prints what they return.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // A map of ignition advance over RPM rows and MAP loads, edited as the map editor does.
        var mapa = new Mapa<PontoIgnicao, MAP, RPM>();
        // Each value is rotations / 100 plus pressure, so row 1000 holds 10, 11, 12 and row 3000
        // holds 30, 31, 32.
        var cargas = new[] { new MAP(0), new MAP(1), new MAP(2) };
        foreach (var linha in new[] { new RPM(1000), new RPM(2000), new RPM(3000) })
            foreach (var carga in cargas)
                mapa[linha, carga] = new PontoIgnicao(linha.Rotacoes / 100 + carga.Pressao);
        var editor = new OperableMapaViewModel<PontoIgnicao, MAP, RPM>(mapa);
        Imprimir("Mapa inicial", editor);

        // A cell is reached by indexing a row screen model with a column screen model.
        editor.Linhas[0][editor.Colunas[0]].IsSelected = true;
        editor.Linhas[0][editor.Colunas[1]].IsSelected = true;
        editor.IncrementCommand.Execute(StepConstants.InheritHighStep);
        Imprimir("Linha 1000, cargas 0 e 1 selecionadas, incrementadas em HighStep", editor);

        editor.Linhas[0][editor.Colunas[2]].IsSelected = true;
        // Passing the args skips the popup. FN0 and FNN stay 0, and only row 1000 is selected,
        // across all three loads.
        editor.InterpolateCommand.Execute(new InterpolationArgs { F00 = 0, F0N = 30 });
        Imprimir("Linha 1000 interpolada de 0 a 30", editor);

        editor.RestoreCommand.Execute(null);
        Imprimir("Restaurado", editor);

        var tps = new TPS(150);
        // Single needs exactly one error. ModelBase keeps at most one per property, so it throws
        // only if there is none.
        var erro = tps.GetErrors("Porcentagem").Cast<ValidationError>().Single();
        Console.WriteLine($"TPS de 150 %: {erro.Level}: {erro.Message}");

        Console.WriteLine("Matriz interpolada de 0, 0, 0, 4 em 3 x 3:");
        var matriz = Interpolator.MatrizInterpolada(0m, 0m, 0m, 4m, 3, 3);
        for (int i = 0; i < 3; i++)
            Console.WriteLine("  " + string.Join(" ", Enumerable.Range(0, 3).Select(j => matriz[i, j])));

        var memoria = new MemoryStream();
        // The four bytes go through ASCIIStream, and the memory's raw content is then printed as
        // ASCII text.
        new ASCIIStream(memoria).Write(new byte[] { 0x12, 0x34, 0xCA, 0xFE }, 0, 4);
        Console.WriteLine("ASCIIStream guardou: " + System.Text.Encoding.ASCII.GetString(memoria.ToArray()));
        // Rewinds so the reader starts at the first stored byte.
        memoria.Position = 0;
        // Reads two 16-bit values in big-endian order from the same memory, decoded through a new
        // ASCIIStream.
        var leitor = new ExtendedBinaryReader(new ASCIIStream(memoria)) { Endian = Endian.BigEndian };
        Console.WriteLine($"Lido em big-endian: 0x{leitor.ReadUInt16():X4} 0x{leitor.ReadUInt16():X4}");
    }

    private static void Imprimir(string titulo, OperableMapaViewModel<PontoIgnicao, MAP, RPM> editor)
    {
        Console.WriteLine(titulo + ":");
        // The header lists one column per load pressure, each padded to 5 characters to line up
        // with the cells.
        Console.WriteLine("  RPM \\ MAP " + string.Join(" ", editor.Colunas.Select(c => c.ModelObject.Pressao.ToString().PadLeft(5))));
        foreach (var linha in editor.Linhas)
            Console.WriteLine("  " + linha.Linha.ModelObject.Rotacoes.ToString().PadLeft(9) + " " + string.Join(" ", editor.Colunas.Select(c => linha[c].ModelObject.Value.ToString().PadLeft(5))));
    }
}
