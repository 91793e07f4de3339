/*
 * Defines the XML-serialized lists of deposits and withdrawals kept on disk, plus their record
 * types. Each container's add method reloads the saved list and puts the new record first, so the
 * newest is at index 0. It then rewrites the whole file, and Load reads a container back. Both
 * containers use the root element DataCollection and differ only in their array element names.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

[System.Serializable][XmlRoot("DataCollection")]public class DataContainer {
	
	[XmlArray("Entradas"), XmlArrayItem("Entrada")]public List<Entrada> Entradas;

	public DataContainer () {
		Entradas = new List<Entrada>();
	}

	public virtual void Start () {
	}

	public virtual void setEntrada (int valor, string data, string xmlPath) {
		// The list is reloaded from variaveis.path, replacing what is in memory, and the result is
		// written to xmlPath.
		if (File.Exists(variaveis.path))
			Entradas = Load(variaveis.path).Entradas;
		Entrada entrada = new Entrada();
		entrada.Valor = valor;
		entrada.Data = data;
		Entradas.Insert(0, entrada);
		XmlSerializer serializer = new XmlSerializer(typeof(DataContainer));
		// FileMode.Create truncates an existing file, so the file ends up holding exactly the
		// current list.
		Stream stream = new FileStream(xmlPath, FileMode.Create);
		serializer.Serialize(stream, this);
		stream.Close();
	}
	
	public static DataContainer Load (string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(DataContainer));
		using (Stream stream = new FileStream(path, FileMode.Open))
			return serializer.Deserialize(stream) as DataContainer;
	}
	
	public virtual void leEntradas ()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(DataContainer));
		// Replaces Entradas with the saved list and throws if the file is missing.
		using (Stream stream = new FileStream(variaveis.path, FileMode.Open))
			Entradas = (serializer.Deserialize(stream) as DataContainer).Entradas;
	}
}

[System.Serializable][XmlRoot("DataCollection")]public class DataContainer2 {
	[XmlArray("Saidas"), XmlArrayItem("Saida")]public List<Saidas> saidas;

	public DataContainer2 () {
		saidas = new List<Saidas>();
	}	
	
	public virtual void setSaida (int valor, string data, string validacao, string xmlPath) {
		// The reload reads variaveis.path2, while the write below goes to xmlPath.
		if (File.Exists(variaveis.path2))
			saidas = Load(variaveis.path2).saidas;
		Saidas saida = new Saidas();
		saida.Valor = valor;
		saida.Data = data;
		saida.Validacao = validacao;
		saidas.Insert(0, saida);
		XmlSerializer serializer = new XmlSerializer(typeof(DataContainer2));
		Stream stream = new FileStream(xmlPath, FileMode.Create);
		serializer.Serialize(stream, this);
		stream.Close();
	}
	
	public static DataContainer2 Load (string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(DataContainer2));
		using (Stream stream = new FileStream(path, FileMode.Open))
			return serializer.Deserialize(stream) as DataContainer2;
	}
}

[System.Serializable]public class Entrada {
	/// <summary>
	/// Stored as an attribute named Entrada on each element, in cents, as the display scripts
	/// divide it by 100.
	/// </summary>
	[XmlAttribute("Entrada")]public double Valor;
	public string Data;
}

[System.Serializable]public class Saida {
	[XmlAttribute("Saida")]public double Valor;
	public string Data;
}

/// <summary>
/// The record type DataContainer2 holds; unlike Saida it also carries Validacao.
/// </summary>
[System.Serializable]public class Saidas {
	[XmlAttribute("Saida")]public double Valor;
	public string Data;
	public string Validacao;
}
