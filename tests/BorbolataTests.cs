/*
 * Checks the engine-control settings models, the firmware service factory and the FTP software
 * download, each through its public surface only. The settings tests set out-of-range values and
 * expect one Error-level validation error per property, then check the default maps a new model
 * builds. The firmware test creates and removes HID devices and expects the factory singleton's
 * availability to follow the controller device. The FTP test serves a temporary file from a local
 * Python FTP server and expects the download to match it byte for byte and to report progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using ALMETO.Core;
using Borbolata_2._0.Model;
using Borbolata_2._0.Services.Firmware;
using Borbolata_2._0.Services.Helpers;
using Borbolata_2._0.Services.Software;
using HidLibrary;
using ValidationHelpers;
using Xunit;

public class BorbolataTests
{
    [Fact]
    public void SettingsReportOutOfRangeValuesAsErrors()
    {
        // Each value here is meant to be out of range. Single() fails when a property reports no
        // error or more than one, so each property must give exactly one.
        var gerais = new ConfiguracoesGerais { NumeroCilindros = 13, RPMLimitadorRotacao = 500, Modo = (Modo)7 };
        var lenta = new ControleMarchaLenta { AberturaMaxima = 150 };
        var tracao = new ControleTracao { VelocidadeMinima = 500 };
        var estagio = new EstagioMarchaLentaTemperatura { RPM = 100 };
        var erros = new (ModelBase modelo, string propriedade)[]
        {
            (gerais, "NumeroCilindros"), (gerais, "RPMLimitadorRotacao"), (gerais, "Modo"),
            (lenta, "AberturaMaxima"), (tracao, "VelocidadeMinima"), (estagio, "RPM"),
        };
        foreach (var (modelo, propriedade) in erros)
            Assert.Equal(ErrorLevel.Error, modelo.GetErrors(propriedade).Cast<ValidationError>().Single().Level);

        // Setting a valid value has to clear the error again, and a fresh ControleTracao has no
        // errors, so its defaults must lie inside their ranges.
        gerais.NumeroCilindros = 4;
        Assert.Empty(gerais.GetErrors("NumeroCilindros"));
        Assert.False(new ControleTracao().HasErrors);
    }

    [Fact]
    public void NewSettingsHoldTheirDefaultMaps()
    {
        var gerais = new ConfiguracoesGerais();
        Assert.Equal(Modo.Borboleta, gerais.Modo);
        Assert.Equal(ConfiguracoesGerais.DefaultTempoRotacaoMaxima, gerais.TempoMaximaRotacao);
        // Assert.Single requires MapaTPS to hold exactly one row; that row's 11 cells pair a load
        // percentage with a TPS percentage.
        var tps = Assert.Single(gerais.MapaTPS.AsGenericEnumerable()).AsGenericEnumerable();
        Assert.Equal(new[] { 0m, 10m, 20m, 30m, 40m, 50m, 60m, 70m, 80m, 90m, 100m }, tps.Select(n => n.Carga.Porcentagem));
        Assert.Equal(new[] { 0m, 3m, 6m, 12m, 20m, 30m, 45m, 60m, 75m, 90m, 100m }, tps.Select(n => n.Data.Porcentagem));

        var lenta = new ControleMarchaLenta();
        Assert.Equal(ModoControleMarchaLenta.RPMHabilitado, lenta.Modo);
        // The idle map is also one row, here of 10 cells: the first (400 rpm) holds 10% and the
        // last (2200 rpm) holds 3%.
        var mapaLenta = Assert.Single(lenta.MapaLenta.AsGenericEnumerable()).AsGenericEnumerable().ToList();
        Assert.Equal(10, mapaLenta.Count);
        Assert.Equal((400, 10m), (mapaLenta[0].Carga.Rotacoes, mapaLenta[0].Data.Porcentagem));
        Assert.Equal((2200, 3m), (mapaLenta[9].Carga.Rotacoes, mapaLenta[9].Data.Porcentagem));
    }

    [Fact]
    public void FirmwareServiceFollowsTheControllerDevice()
    {
        // Instance is shared, so whatever state it holds carries over between tests; before any
        // device exists, connecting has to fail.
        var fabrica = FirmwareServiceFactory.Instance;
        Assert.False(fabrica.ConnectHidDevice());
        Assert.False(fabrica.IsServiceAvailable);

        // Of the two devices, only the one whose second id is 60 is expected to serve. Removing
        // the other leaves the service available, and removing this one ends it.
        var outro = new HidDevice(1240, 61);
        var dispositivo = new HidDevice(1240, 60);
        try
        {
            Assert.True(fabrica.ConnectHidDevice());
            Assert.True(fabrica.IsServiceAvailable);
            var stream = ((PicFirmwareService)fabrica.FirmwareService).BaseStream;
            // The test relies on the device echoing what was written: two bytes out, the same two
            // bytes back.
            stream.Write(new byte[] { 0x55, 0xAA }, 0, 2);
            var buffer = new byte[64];
            Assert.Equal(2, stream.Read(buffer, 0, buffer.Length));
            Assert.Equal(new byte[] { 0x55, 0xAA }, buffer.Take(2));

            outro.Remove();
            Assert.True(fabrica.IsServiceAvailable);
            dispositivo.Remove();
            Assert.False(fabrica.IsServiceAvailable);
        }
        finally
        {
            // Both devices are removed in finally, so a failed assertion does not leave them
            // present for later tests.
            outro.Remove();
            dispositivo.Remove();
        }
    }

    /// <summary>
    /// Report may be called on a thread other than the test's, so adding and the final reads lock
    /// the same list.
    /// </summary>
    private class ListaProgresso : IProgress<DownloadProgress>
    {
        public readonly List<DownloadProgress> Relatos = new List<DownloadProgress>();
        public void Report(DownloadProgress value) { lock (Relatos) Relatos.Add(value); }
    }

    [Fact]
    public async System.Threading.Tasks.Task FtpSoftwareInfoDownloadsTheFileWithProgress()
    {
        var pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        // 200000 bytes follow the pattern n * 7, truncated to a byte; for example n = 37 gives
        // 259, stored as 3.
        var conteudo = Enumerable.Range(0, 200000).Select(n => (byte)(n * 7)).ToArray();
        File.WriteAllBytes(Path.Combine(pasta, "firmware.bin"), conteudo);
        // Binding to port 0 lets the OS choose a free port. The listener is stopped at once so the
        // Python server can bind that port.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        var porta = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ftp_server.py");
        // The script next to the test assembly is given the address, port, credentials and folder
        // to serve.
        var servidor = Process.Start(new ProcessStartInfo("/usr/bin/python3",
            $"\"{script}\" 127.0.0.1 {porta} \"{AlmetoFtpUtils.User}\" \"{AlmetoFtpUtils.Password}\" \"{pasta}\"")
            { UseShellExecute = false, RedirectStandardError = true });
        // Standard error is drained asynchronously so the server cannot block on a full pipe.
        servidor.ErrorDataReceived += (s, e) => { };
        servidor.BeginErrorReadLine();
        try
        {
            // The connect is retried every 100 ms while the server starts. The filter lets the
            // exception escape once tentativa reaches 100, about ten seconds in.
            for (int tentativa = 0; ; tentativa++)
            {
                try { new TcpClient("127.0.0.1", porta).Close(); break; }
                catch (SocketException) when (tentativa < 100) { Thread.Sleep(100); }
            }

            var progresso = new ListaProgresso();
            var software = new FtpSoftwareInfo("2.0", "Firmware", $"ftp://127.0.0.1:{porta}/firmware.bin");
            // The cast to MemoryStream fails unless ToMemoryStream returns that concrete type.
            var stream = (MemoryStream)await software.ToMemoryStream(progresso, CancellationToken.None);

            Assert.Equal(conteudo, stream.ToArray());
            lock (progresso.Relatos)
            {
                Assert.NotEmpty(progresso.Relatos);
                Assert.True(progresso.Relatos.Max(n => n.BytesReceived) > 0);
            }
        }
        finally
        {
            // The server is killed and the temporary folder deleted recursively, whether or not
            // the assertions passed.
            servidor.Kill();
            Directory.Delete(pasta, true);
        }
    }
}
