namespace JalsaTo
{
    /// <summary>
    /// Drivers that the manifests name (table condutores).
    /// </summary>
    public class fCadastroCondutores : fCadastro
    {
        public fCadastroCondutores()
            : base("Cadastro de Condutores", "condutores", "cpf", new[] { "nome", "cpf" }, new[] { "Nome", "CPF" })
        {
        }
    }
}
