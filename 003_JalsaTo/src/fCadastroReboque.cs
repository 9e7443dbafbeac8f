namespace JalsaTo
{
    /// <summary>
    /// Trailers of the manifests (table reboques); codes as in the MDF-e road modal.
    /// </summary>
    public class fCadastroReboque : fCadastro
    {
        public fCadastroReboque()
            : base("Cadastro de Reboques", "reboques", "placa", new[] { "placa", "tara", "capkg", "tpcar", "uf" },
                new[] { "Placa", "Tara (kg)", "Capacidade (kg)", "Tipo de Carroceria (00-05)", "UF" })
        {
        }
    }
}
